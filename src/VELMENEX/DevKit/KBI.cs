using UnityEngine;

namespace VELMENEX.DevKit
{
	/// <summary>
	/// Base of the SDK's scene components: DoInit runs OnInit once.
	/// </summary>
	public class KBI<T> : MonoBehaviour
	{
		bool inited;

		public virtual void OnInit ()
		{
		}

		public void DoInit ()
		{
			if (inited)
				return;
			inited = true;
			OnInit ();
		}
	}
}
