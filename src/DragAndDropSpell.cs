using UnityEngine;

[System.Serializable]

public class DragAndDropSpell : UIDragDropItem
{
public GameObject prefab;
public GameObject mainParent;

private Vector3 defaultSize = Vector3.one;

/// <summary>
/// Handles a drop in four cases: onto an empty or filled slot, onto a spell already sitting in a
/// slot, back onto the home spot, or onto nothing while slotted. Every handled case returns early,
/// so the base release runs only when no case applies.
/// </summary>
protected override void OnDragDropRelease(GameObject surface)
{

			//if its in slot
			
			if(surface != null)
			{
			
			//final in slot area
			if(this.transform.parent.tag != "SlotSpell"&& surface.tag == "SlotSpell")
			{
				
				//current slot is free put it 
				if(surface.transform.childCount == 0)
				{
					
					//make empty slot collider unact if colliding now with spell
					if(this.transform.parent.collider != null)
					{
						this.transform.parent.collider.enabled = true;
					}
					
					// A slot holding a spell has its collider off and its previous parent's
					// collider back on, so at most one of home spot and slot takes drops for this
					// spell.
					surface.collider.enabled = false;
					
				
					this.transform.parent = surface.transform;
					
					
					// The slot number is the last character of the slot object's name minus 48,
					// the code of '0'; a slot named "Slot3" gives 3. This only holds for a single
					// trailing digit, so a name ending in "12" gives 2 and a letter gives a
					// meaningless number.
					SpellController.AddSlotSpell((this.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo).mainSpellBTInfo.spellInfo.Name,(int)surface.name[surface.name.Length-1]-48);
					
					
					//show select
					(this.mainParent.transform.parent.FindChild("Spell Select").GetComponent(typeof(UISprite)) as UISprite).enabled = true;
	
					//change size of item
					
					this.transform.localScale = this.transform.localScale*1.5f;
					((this.transform).GetComponent(typeof(UISprite)) as UISprite).depth = 6;
					return;
				}
				else
				{
					
					//has spell yet
					DragAndDropSpell slottedSpell = (surface.transform.GetChild(0).GetComponent(typeof(DragAndDropSpell)) as DragAndDropSpell);
					
					// If the slot's child is not a draggable spell, nothing is changed and the
					// base release runs.
					if(slottedSpell != null)
					{
						
						// The displaced spell is removed from the slot record before this one is
						// added, so the slot number is never recorded for both.
						SpellController.RemoveSlotSpell((slottedSpell.gameObject.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo).mainSpellBTInfo.spellInfo.Name);
						
						//make empty slot gameobject in current poss unact
						this.transform.parent.collider.enabled = true;
						
						//make current slot collider unact
						surface.collider.enabled = false;
						
						//change parent of current gameobject
						this.transform.parent = surface.transform;
						
						
						SpellController.AddSlotSpell((this.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo).mainSpellBTInfo.spellInfo.Name,(int)surface.name[surface.name.Length-1]-48);
						
						
						//show select
						(this.mainParent.transform.parent.FindChild("Spell Select").GetComponent(typeof(UISprite)) as UISprite).enabled = true;

						//change size of item
						this.transform.localScale = this.transform.localScale*1.5f;
						((this.transform).GetComponent(typeof(UISprite)) as UISprite).depth = 6;
						
						//inverty return; the slot keeps its collider off, as it now holds this spell
						slottedSpell.transform.parent.collider.enabled = false;
						// The displaced spell goes back to its own home spot, so that spot stops
						// taking drops while it holds the spell again.
						slottedSpell.mainParent.collider.enabled = false;
						slottedSpell.transform.parent = slottedSpell.mainParent.transform;


						
						// Reset the position, since the displaced spell keeps its old local offset
						// inside the slot otherwise.
						slottedSpell.transform.localPosition = Vector3.zero;
						
						
						(slottedSpell.mainParent.transform.parent.FindChild("Spell Select").GetComponent(typeof(UISprite)) as UISprite).enabled = false; 
						
						//change size of item
						slottedSpell.transform.localScale = defaultSize;
						((slottedSpell.transform).GetComponent(typeof(UISprite)) as UISprite).depth = 7;
						return;
					}
					
				}
			}
			else
			if(this.transform.parent.tag != "SlotSpell"&& surface.transform.parent.tag == "SlotSpell")//surface is main parent and it already has in slot - get back - and current filling slot
			{
				// Here the drop landed on the spell occupying a slot, not on the slot itself, so
				// the slot is the surface's parent.
				DragAndDropSpell slottedSpell = surface.GetComponent(typeof(DragAndDropSpell)) as DragAndDropSpell;
				
				if(slottedSpell != null)
				{
					//remove slot spot
					SpellController.RemoveSlotSpell((slottedSpell.gameObject.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo).mainSpellBTInfo.spellInfo.Name);
					
					//make empty slot gameobject in current poss unact
					this.transform.parent.collider.enabled = true;
					
					//make current slot collider unact
					surface.transform.parent.collider.enabled = false;
					
					//change parent of current gameobject
					this.transform.parent = surface.transform.parent.transform;
					
					
					// Same name-digit rule as above, read from the parent slot's name.
					SpellController.AddSlotSpell((this.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo).mainSpellBTInfo.spellInfo.Name,(int)surface.transform.parent.name[surface.transform.parent.name.Length-1]-48);
					
					
					//show select
					(this.mainParent.transform.parent.FindChild("Spell Select").GetComponent(typeof(UISprite)) as UISprite).enabled = true;

					//change size of item
					this.transform.localScale = this.transform.localScale*1.5f;
					((this.transform).GetComponent(typeof(UISprite)) as UISprite).depth = 6;
					
					//inverty return; the slot keeps its collider off, as it now holds this spell
					slottedSpell.transform.parent.collider.enabled = false;
					slottedSpell.mainParent.collider.enabled = false;
					slottedSpell.transform.parent = slottedSpell.mainParent.transform;
					// The scale goes back to the stored default instead of dividing by 1.5, so
					// repeated swaps cannot make the size drift.
					slottedSpell.transform.localPosition = Vector3.zero;
					
					
					(slottedSpell.mainParent.transform.parent.FindChild("Spell Select").GetComponent(typeof(UISprite)) as UISprite).enabled = false; 
					
					//change size of item
					slottedSpell.transform.localScale = defaultSize;
					((slottedSpell.transform).GetComponent(typeof(UISprite)) as UISprite).depth = 7;
					return;
				}
			}
			else
			if(this.transform.parent.tag == "SlotSpell" && surface == mainParent)// return
			{
			
				//make current slot collider unact
				this.transform.parent.collider.enabled = true;
				mainParent.collider.enabled = false;
				
				
				
				
				//change parent of current gameobject
				this.transform.parent = mainParent.transform;
				
				//remove slot spot
				SpellController.RemoveSlotSpell((this.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo).mainSpellBTInfo.spellInfo.Name);
				
				
				(this.mainParent.transform.parent.FindChild("Spell Select").GetComponent(typeof(UISprite)) as UISprite).enabled = false;
				
				//change size of item
				this.transform.localScale = defaultSize;
				((this.transform).GetComponent(typeof(UISprite)) as UISprite).depth = 7;
				// Highlight off, default size and depth 7 mark the spell as not slotted; depth 6
				// marks it as slotted.
				return;
			}
			
			}else
			if(this.transform.parent.tag == "SlotSpell")
			{
			
				//make current slot collider unact
				this.transform.parent.collider.enabled = true;
				// Dropping a slotted spell onto nothing sends it home, the same as dropping it
				// onto its home spot.
				mainParent.collider.enabled = false;
				
				
				
				
				//change parent of current gameobject
				this.transform.parent = mainParent.transform;
				
				//remove slot spot
				SpellController.RemoveSlotSpell((this.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo).mainSpellBTInfo.spellInfo.Name);
				
				
				(this.mainParent.transform.parent.FindChild("Spell Select").GetComponent(typeof(UISprite)) as UISprite).enabled = false;
				
				//change size of item
				this.transform.localScale = defaultSize;
				((this.transform).GetComponent(typeof(UISprite)) as UISprite).depth = 7;
				return;
			
			}
			
	base.OnDragDropRelease(surface);
}

}
