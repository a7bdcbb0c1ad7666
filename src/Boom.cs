/*
 * Plays a short burst when the death effect appears: two pieces scale up and four slide 2 units
 * outward, all over 0.8 seconds. Once the first piece finishes scaling, the effect destroys itself
 * 0.2 seconds later. Destruction disables it first, so the disable handler runs and opens the
 * revive scene if a revive is unused and an ad is available, otherwise the finish scene.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 死亡特效挂载脚本
/// </summary>
public class Boom : MonoBehaviour
{
    public GameObject obj1;
    public GameObject obj2;
    public GameObject obj3;
    public GameObject obj4;
    public GameObject obj5;
    public GameObject obj6;
    /// <summary>
    /// 死亡后从中心扩散的小方块在激活时动画
    /// </summary>
    private void OnEnable()
    {
        obj1.transform.DOScale(new Vector3(3, 3, 3), 0.8f).OnComplete(() =>
        {
            Destroy(this.gameObject, 0.2f);

        });
        obj2.transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.8f);
        obj3.transform.DOLocalMoveY(2, 0.8f);
        obj4.transform.DOLocalMoveX(-2, 0.8f);
        obj5.transform.DOLocalMoveX(2, 0.8f);
        obj6.transform.DOLocalMoveY(-2, 0.8f);
    }
    private void OnDisable()
    {
        if (!GameManager.instance.HasRevive && GameManager.instance.HasAD())
        {
            SceneManager.instance.OpenScene(SceneManager.SceneName.Revive);
        }
        else
        {
            SceneManager.instance.ChangeTo(SceneManager.SceneName.Finish, null);
        }
    }
    
}
