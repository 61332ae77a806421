using UnityEngine;

public class mono_1_02_ChandelierManager : MonoBehaviour
{
	/// <summary>
	/// Chandelier the hero currently hangs on; null lets any chandelier be climbed.
	/// </summary>
	public item_1_02_Chandelier_A twistedIn;
}
