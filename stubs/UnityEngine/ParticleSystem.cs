// Stand-in for the Unity engine's ParticleSystem (headless build): no particles, only a time model in game time.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool played;
		bool playing;
		float playStart;
		float stopTime;
		float clearTime = float.NegativeInfinity;

		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool enableEmission { get; set; } = true;

		public void Play()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.PlaySelf();
		}

		internal void PlaySelf()
		{
			played = playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			{
				if (p.playing) p.stopTime = Time.time;
				p.playing = false;
			}
		}

		public void Clear()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.clearTime = Time.time;
		}

		public bool IsAlive()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
				if (p.AliveSelf()) return true;
			return false;
		}

		/// <summary>
		/// enableEmission is never read, so a system with emission off still counts as alive after
		/// Play, while Unity would emit nothing.
		/// </summary>
		bool AliveSelf()
		{
			if (!played) return false;
			float emitEnd = loop ? float.PositiveInfinity : playStart + duration;
			if (!playing) emitEnd = Mathf.Min(emitEnd, stopTime);
			return clearTime < emitEnd && Time.time < emitEnd + startLifetime;
		}
	}
}
