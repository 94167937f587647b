using System;

[Serializable]
public class BoostObject {
	public string Id, Name, Description;
	public int Price;
}
