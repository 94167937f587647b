/*
 * Drives a field-editing screen where a NavMeshAgent walks between slot boxes and mouse clicks put
 * fortresses on those slots or take them off. NextBox and PrevBox move the index, send the agent
 * to that box, slide the panels out and set isMoving. Update then waits for arrival, slides the
 * panels back in and only afterwards accepts clicks again. A click toggles a slot, reports it
 * through BattleFieldController.instance.SetFortress and updates a building-point count shown in a
 * label.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public partial class EditFieldController : MonoBehaviour
{
	//external component attachment
	public GameObject editBFLeftPanel;
	public GameObject editBFRightPanel;
	public GameObject editBFBottomLeftPanel;
	public GameObject editBFTopRightPanel;
	
	public UIImageButton nextBT;
	public UIImageButton prevBT;
	
	public UILabel buildingPointLB;
	
	public NavMeshAgent navMeshAgent;
	
	public GameObject boxFortressGroupObj;
	
	public GameObject towerBox;
	public GameObject trapBox;
	public GameObject barricadeBox;
	
	/// <summary>
	/// A box's position in this list is the index passed to SetFortress, and it matches the
	/// object's index in BattleFieldController's fortressList.
	/// </summary>
	private List<GameObject> boxList = new List<GameObject>();
	
	private bool isMoving = false;
	
	[HideInInspector]
	public int maxBuildingPoint;
	
	[HideInInspector]
	public int currentBuildingPoint;
		
	private int currentIndex;
	
	public virtual void Start ()
	{
		SetupBox();
		
		editBFLeftPanel.SetActive(true);
		editBFRightPanel.SetActive(true);
		editBFBottomLeftPanel.SetActive(true);
		editBFTopRightPanel.SetActive(true);
	}
	
	public virtual void Update ()
	{
		if (isMoving)
		{
			// Arrival means the agent has neither a path nor one still being computed; clicks are
			// ignored until then.
			if (!navMeshAgent.hasPath && !navMeshAgent.pathPending)
			{
				isMoving = false;
				MovePanelIn();
			}
		}
		else 
		{
			if (Input.GetMouseButtonUp(0))
			{
				var camera = (Camera) GameObject.Find("Camera").GetComponent(typeof(Camera));
				
				var ray = camera.ScreenPointToRay (Input.mousePosition);
				var hit = new RaycastHit ();
				
				// Any hit through the object named Camera ends the click here, so only clicks that
				// miss everything in that view reach the main-camera raycast.
				if (Physics.Raycast (ray, out hit) ) return;
				
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit))
				{
					Debug.Log(hit.collider.name);
					if (hit.collider.tag == "BoxFortress" || hit.collider.name.Contains( "Generator" ) || hit.collider.name.Contains( "EU1" ) || hit.collider.name.Contains( "Fortress" ))
						UpdateSetFortress(hit.collider.gameObject);
				}
			}
		}
	}
	
	public virtual void MovePanelIn()
	{
		editBFLeftPanel.animation.Play("UI - Option Move In");
		editBFRightPanel.animation.Play("UI - AchievementButton MoveIn");
		editBFBottomLeftPanel.animation.Play("BottomLeftMoveIn");
		editBFTopRightPanel.animation.Play("TopLeftMoveIn");
	}
	
	public virtual void MovePanelOut()
	{
		editBFLeftPanel.animation.Play("UI - Option Move Out");
		editBFRightPanel.animation.Play("UI - AchievementButton MoveOut");
		editBFBottomLeftPanel.animation.Play("BottomLeftMoveOut");
		editBFTopRightPanel.animation.Play("TopLeftMoveOut");
	}
	
	public virtual void CheckCanUseButton()
	{
		if (currentIndex <= 0)	prevBT.isEnabled = false; else prevBT.isEnabled = true;
		
		// With three boxes, index 0 disables prev and index 2 disables next.
		if (currentIndex >= boxList.Count - 1)	nextBT.isEnabled = false; else nextBT.isEnabled = true;
	}
	
	public virtual void NextBox () 
	{
		currentIndex++;
		
		UpdateDestination();
	}
	
	public virtual void PrevBox () 
	{
		currentIndex--;
		
		UpdateDestination();
	}
	
	public virtual void UpdateDestination ()
	{
		navMeshAgent.destination = boxList[currentIndex].transform.position;
		MovePanelOut();
		isMoving = true;
		
		CheckCanUseButton();
	}
	
	public virtual void UpdateSetFortress (GameObject obj) 
	{
		int index = 0;
		GameObject child = obj;
		
		if (boxList.Contains( obj ) ) 
		{
			// A box without its own renderer shows through its first child.
			if (!obj.renderer) child = obj.transform.GetChild(0).gameObject;
			if ( child.renderer.enabled ) 
			{   
				// A shown box becomes a fortress (value 1) unless points are used up, e.g. 5 of 5
				// returns with nothing changed.
				if (currentBuildingPoint == maxBuildingPoint) 
				{
					Debug.Log("return");
					return;
				}
				child.renderer.enabled = false;
				index = boxList.IndexOf(obj);
				BattleFieldController.instance.SetFortress( index, 1 );
				currentBuildingPoint++;
			}
			else
			{
				index = boxList.IndexOf(obj);
				child.renderer.enabled = true;
				
				BattleFieldController.instance.SetFortress( index, 0 );
				currentBuildingPoint--;
			}
		}
		else 
		{
			// A clicked fortress is found directly when its name has "EU", otherwise through its
			// parent; that index reopens the matching box.
			if (obj.name.Contains("EU")) index = BattleFieldController.instance.fortressList.IndexOf( obj ); else
			index = BattleFieldController.instance.fortressList.IndexOf( obj.transform.parent.gameObject );
			child = boxList[index];
			if (!child.renderer) child = child.transform.GetChild(0).gameObject;
			child.renderer.enabled = true;
			BattleFieldController.instance.SetFortress( index, 0 );
			currentBuildingPoint--;
		}
		
		SetLB();
	}
	
	public virtual void SetLB ()
	{
		// Gives the label text followed by a count such as "3/5".
		buildingPointLB.text = TextManager.GetText("buildingPointText") + currentBuildingPoint + "/" + maxBuildingPoint;
	}
	
	public virtual void GoToMainMenu () 
	{
		BattleFieldController.instance.UpdateProfile();
		ScreenController.DownloadScene("Menu Scene");
	}
	
	public virtual void Main () 
	{
	}
}
