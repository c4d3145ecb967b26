/// <summary>
/// An item of the store. dlcName is also the PlayerPrefs key that records it as bought.
/// </summary>
[System.Serializable]
public class DLCItem
{
	public string dlcName;
	public string dlcPrice;
	public bool dlcConsumable;
	public string productIdentifier;
}
