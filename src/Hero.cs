/*
 * A HeroConfig entry read by XmlData from the Id and ExpToLv attributes.
 */
using System;

[Serializable]
public class Hero {
	public string Id;
	public int ExpToLv;
}
