/*
 * Builds the boost shop UI once at start by instantiating one prefab row per configured boost
 * under the grid and keeping each row in a list. Other code reaches it through the static
 * instance; opening refreshes every row's text, slides the panel in and shows the shared dim
 * backdrop, and closing reverses this.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BoostShopController : MonoBehaviour
{
	[System.NonSerialized]
	public static BoostShopController instance;
	public GameObject boostShopPanel;
	public UIScrollView mainScrollView;
	public UIGrid grid;
	public UISprite blackAlpha;
	private List<BoostInfoScript> boostList;

	public virtual void Awake()
	{
		// Set in Awake, so it is assigned before any Start runs; a later instance overwrites it.
		BoostShopController.instance = this;
	}

	public virtual void Start()
	{
		this.SetupBoost();
	}

	public virtual void Update()
	{
	}

	public virtual void SetupBoost()
	{
		foreach (BoostObject boost in DataManager.boostConfig.BoostList)
		{
			GameObject boostObj = NGUITools.AddChild(this.grid.gameObject, Resources.Load("UI/BoostPF") as GameObject);
			BoostInfoScript boostInfo = (BoostInfoScript)boostObj.GetComponent(typeof(BoostInfoScript));
			boostInfo.SetupInfo(boost, this.mainScrollView);
			this.boostList.Add(boostInfo);
		}
		// Asks the grid to lay out the newly added rows.
		this.grid.repositionNow = true;
	}

	public virtual void OpenBoostPopup()
	{
		this.UpdateBoostLanguage();
		this.boostShopPanel.animation.Play("UI - Move Down To Center");
		BlackAlphaController.OpenBlackAlphaForPopup();
	}

	public virtual void OpenBlackAlpha()
	{
		// Color is a struct, so it is copied, changed and written back; only alpha changes.
		Color color = this.blackAlpha.color;
		color.a = 0.568f;
		this.blackAlpha.color = color;
	}

	public virtual void UpdateBoostLanguage()
	{
		foreach (BoostInfoScript boostInfo in this.boostList)
		{
			boostInfo.UpdateTextLanguage();
		}
	}

	public virtual void CloseBoostPopup()
	{
		BlackAlphaController.CloseBlackAlphaForPopup();
		this.boostShopPanel.animation.Play("UI - Move Up To Hide");
	}

	public virtual void CloseBoostPopupForOpenInApp()
	{
		// Unlike CloseBoostPopup, this leaves the shared dim backdrop shown.
		this.boostShopPanel.animation.Play("UI - Move Up To Hide");
	}

	public virtual void Main()
	{
	}

	public BoostShopController()
	{
		// Created here so SetupBoost and UpdateBoostLanguage never see a null list.
		this.boostList = new List<BoostInfoScript>();
	}
}
