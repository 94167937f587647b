using UnityEngine;

public partial class EditFieldController
{
	/// <summary>
	/// One box per fortress, in the same order, where the fortress stands: a trap's or barricade's
	/// box by the fortress's name, else a tower's. A box shows while its fortress is not placed;
	/// the placed ones count as used points.
	/// </summary>
	public virtual void SetupBox ()
	{
		foreach (GameObject fortress in BattleFieldController.instance.fortressList)
		{
			GameObject prefab = fortress.name.Contains("Trap") ? trapBox : fortress.name.Contains("Barricade") ? barricadeBox : towerBox;
			GameObject box = (GameObject)Instantiate(prefab, fortress.transform.position, prefab.transform.rotation);
			box.transform.parent = boxFortressGroupObj.transform;
			(box.renderer ? box : box.transform.GetChild(0).gameObject).renderer.enabled = !fortress.activeSelf;
			if (fortress.activeSelf) currentBuildingPoint++;
			boxList.Add(box);
		}
		maxBuildingPoint = DataManager.battleField.maxBuildingPoint;
		CheckCanUseButton();
		SetLB();
	}
}
