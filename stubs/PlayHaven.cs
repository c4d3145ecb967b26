// STAND-IN for the PlayHaven ad SDK (a service, not rebuilt): no ad is fetched or shown. A content
// request is printed and kept in PlayHavenContentRequester.requests, so a run can see what was asked.
using System.Collections.Generic;
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager : MonoBehaviour { }

	public class PlayHavenContentRequester : MonoBehaviour
	{
		public static readonly List<string> requests = new List<string>();
		public string placement;

		public void Request()
		{
			requests.Add(placement);
			Debug.Log("PlayHaven: content requested for placement " + placement);
		}
	}
}
