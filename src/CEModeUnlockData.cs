using System.Collections.Generic;

/// <summary>
/// Mode prices in points and the modes of the free version, set in the inspector. modePrices is
/// filled from _modePrices by ControllerModeUnlock; a mode without a listed price costs 0.
/// </summary>
[System.Serializable]
public class CEModeUnlockData : ConvexEvent
{
	[System.Serializable]
	public class ModePrice
	{
		public ModeType modeType;
		public int price;
	}

	public ModePrice[] _modePrices = new ModePrice[0];

	/// <summary>
	/// Playable without the full version; by default the modes of the overview's first page: the
	/// two that are always unlocked and the main mode, which is unlocked with points.
	/// </summary>
	public ModeType[] _freeVersionModes = { ModeType.Mode002_ReactorMode, ModeType.Mode009_Rambler, ModeType.Mode001_MainMode };

	public Dictionary<ModeType, int> modePrices = new Dictionary<ModeType, int>();

	public bool isModeFreeVersion(ModeType t)
	{
		return System.Array.IndexOf(_freeVersionModes, t) >= 0;
	}
}
