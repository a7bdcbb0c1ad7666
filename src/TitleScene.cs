/// <summary>
/// The first screen; its start button begins a run as Finish's Again does.
/// </summary>
public class TitleScene : SceneCtrl {
	public FinishScene finish;

	public void StartGame () {
		finish.Restart ();
	}
}
