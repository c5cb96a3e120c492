// Stand-in for the Unity engine's WWW (headless build): nothing goes over the network; the request is printed and done on the next frame.
using System.Text;

namespace UnityEngine
{
	public sealed class WWW
	{
		readonly int startFrame;

		public WWW(string url, WWWForm form)
		{
			startFrame = Time.frameCount;
			StringBuilder line = new StringBuilder("WWW POST ").Append(url);
			foreach (var field in form.fields) line.Append(' ').Append(field.Key).Append('=').Append(field.Value);
			EngineHost.Out.WriteLine(line.ToString());
		}

		public bool isDone { get { return Time.frameCount > startFrame; } }
		public string error { get { return null; } }
		public string text { get { return ""; } }
	}
}
