// Stand-in for the Unity engine's UI Button (headless build): a click is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
			internal Button owner;
		}

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get
			{
				if (!ReferenceEquals(m_OnClick.owner, this))
				{
					ButtonClickedEvent e = new ButtonClickedEvent { owner = this };
					e.listeners.AddRange(m_OnClick.listeners);
					m_OnClick = e;
				}
				return m_OnClick;
			}
		}
	}
}
