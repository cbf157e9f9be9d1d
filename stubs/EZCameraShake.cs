// A small working replacement of the EZCameraShake library, written from its callers: CameraShaker shakes
// its own transform's local position and brings it back to rest when every shake has faded out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShaker : MonoBehaviour
	{
		public static CameraShaker Instance;
		List<float[]> shakes = new List<float[]>();
		Vector3 rest;

		void Awake()
		{
			Instance = this;
		}

		public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			if (shakes.Count == 0)
				rest = transform.localPosition;
			shakes.Add(new[] { magnitude, roughness, fadeInTime, fadeOutTime, Time.time });
		}

		void Update()
		{
			if (shakes.Count == 0)
				return;
			var offset = Vector3.zero;
			foreach (var s in shakes.ToArray())
			{
				float t = Time.time - s[4];
				if (t >= s[2] + s[3])
				{
					shakes.Remove(s);
					continue;
				}
				float fade = t < s[2] ? t / s[2] : 1 - (t - s[2]) / s[3];
				float phase = t * s[1] * 10;
				offset += new Vector3(MathF.Sin(phase * 1.3f), MathF.Sin(phase * 1.7f + 1), 0) * (s[0] * fade * 0.7f);
			}
			transform.localPosition = rest + offset;
		}
	}
}
