/*
 * Drag-and-drop for one inventory or chest slot, whose item data lives in the MyId on this object.
 * A drag starts only from a slot holding an item; it moves a floating icon with the mouse and
 * tracks the slot or trash zone under it. On release the item is trashed, swapped, merged or split
 * with the target, and the affected cells are refreshed and containers saved.
 */
using CyneVik.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IconDragger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ChestCells chestManager;
    GameObject currentHover;

    bool gotStuff;

    public GameObject iconDragger;
    public bool isChest;

    public Vector3 mousePos;

    GameObject sourceSlot;

    GameObject targetSlot;

    public void OnBeginDrag(PointerEventData eventData)
    {
        sourceSlot = currentHover = eventData.pointerCurrentRaycast.gameObject;

        // A propID of 0 marks an empty slot; in that case gotStuff stays false and OnDrag and
        // OnEndDrag return at once.
        if((currentHover.CompareTag("ChestSlot") || currentHover.CompareTag("Slot"))
           && GetComponent<MyId>().slot.propID[0] != 0)
        {
            sourceSlot.GetComponent<Toggle>().isOn = false;
            iconDragger.GetComponent<Image>().sprite = GetComponent<MyId>().my_item.GetComponent<Image>().sprite;
            iconDragger.SetActive(true);
            gotStuff = true;
        }
        else
        {
            gotStuff = false;
        }
    }


    public void OnDrag(PointerEventData eventData)
    {
        if (!gotStuff) return;
        
        // When the raycast hits nothing, the last target is kept, so releasing over empty space
        // still drops onto the last slot hovered.
        if (eventData.pointerCurrentRaycast.gameObject != null)
        {
            currentHover = eventData.pointerCurrentRaycast.gameObject;

            if(currentHover.CompareTag("Slot") || currentHover.CompareTag("ChestSlot") || currentHover.CompareTag("ItemDestroyZone"))
            {
                targetSlot = currentHover;
            }
            else
            {
                targetSlot = null;
            }
        }

        mousePos = Input.mousePosition;

        iconDragger.transform.position = mousePos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!gotStuff) return;

        // Trash zone: every field of the source slot is zeroed and the source's slots are saved,
        // then the early return skips the save calls below.
        if (targetSlot && targetSlot.CompareTag("ItemDestroyZone"))
        {
            MyId MyID = GetComponent<MyId>();
            MyID.slot.propID[0] = 0;
            MyID.slot.quantity[0] = 0;
            MyID.slot.maxStack[0] = 0;
            MyID.slot.propCond[0] = 0;
            MyID.SetID_in_that_cell();
            if (!isChest) SimpleSingleton<SaveLoadManager>.Instance.UpdateSlots();
            else chestManager.SaveData();
            iconDragger.SetActive(false);
            SimpleSingleton<AudioManager>.Instance.PlaySound(SimpleSingleton<AudioManager>.Instance.trashItemDropClip);
            return;
        }
        else
        {
            // Dropping onto the source object, or with no target, skips the transfer but still
            // runs the saves below. Both slots' four fields are copied to locals first because
            // each slot is overwritten before the other is written; different items swap all four
            // fields.
            if (targetSlot && targetSlot != sourceSlot)
            {
                //Read TARGET INFO
                var targetslotPropId = targetSlot.GetComponent<MyId>().slot.propID[0];
                var targetslotQuantity = targetSlot.GetComponent<MyId>().slot.quantity[0];
                var targetslotMaxStack = targetSlot.GetComponent<MyId>().slot.maxStack[0];
                var targetslotPropCond = targetSlot.GetComponent<MyId>().slot.propCond[0];

                //Read SOURCE INFO
                var sourceslotPropId = this.GetComponent<MyId>().slot.propID[0];
                var sourceslotQuantity = this.GetComponent<MyId>().slot.quantity[0];
                var sourceslotMaxStack = this.GetComponent<MyId>().slot.maxStack[0];
                var sourceslotPropCond = this.GetComponent<MyId>().slot.propCond[0];

                //DragAndDrop
                if (sourceslotPropId != targetslotPropId)
                {
                    //Make it traded
                    targetSlot.GetComponent<MyId>().slot.propID[0] = sourceslotPropId;
                    targetSlot.GetComponent<MyId>().slot.quantity[0] = sourceslotQuantity;
                    targetSlot.GetComponent<MyId>().slot.maxStack[0] = sourceslotMaxStack;
                    targetSlot.GetComponent<MyId>().slot.propCond[0] = sourceslotPropCond;

                    //Make source slot traded
                    this.GetComponent<MyId>().slot.propID[0] = targetslotPropId;
                    this.GetComponent<MyId>().slot.quantity[0] = targetslotQuantity;
                    this.GetComponent<MyId>().slot.maxStack[0] = targetslotMaxStack;
                    this.GetComponent<MyId>().slot.propCond[0] = targetslotPropCond;
                }
                else
                {
                    // Same item that fits: a target of 40 plus a source of 15 with maxStack 64
                    // gives 55 in the target and an empty source.
                    if (targetslotQuantity + sourceslotQuantity <= targetslotMaxStack)
                    {
                        //Sum targetSlot
                        targetSlot.GetComponent<MyId>().slot.quantity[0] = targetslotQuantity + sourceslotQuantity;
                        //ZERO sourceSlot
                        this.GetComponent<MyId>().slot.propID[0] = 0;
                        this.GetComponent<MyId>().slot.quantity[0] = 0;
                        this.GetComponent<MyId>().slot.maxStack[0] = 0;
                        this.GetComponent<MyId>().slot.propCond[0] = 0;
                    }
                    else
                    {
                        // Same item that overflows: with condition 0 the target is filled and the
                        // rest stays, so 50 + 30 with maxStack 64 leaves 64 and 16. With a nonzero
                        // condition only the condition values are exchanged, and the quantities
                        // stay.
                        if (sourceslotPropCond == 0)
                        {
                            targetSlot.GetComponent<MyId>().slot.quantity[0] = targetslotMaxStack;
                            this.GetComponent<MyId>().slot.propID[0] = sourceslotPropId;
                            this.GetComponent<MyId>().slot.quantity[0] = targetslotQuantity + sourceslotQuantity - targetslotMaxStack;
                        }
                        else
                        {
                            targetSlot.GetComponent<MyId>().slot.propCond[0] = sourceslotPropCond;
                            this.GetComponent<MyId>().slot.propCond[0] = targetslotPropCond;
                        }
                    }
                }

                
                // Both cells redraw from their updated slot data.
                targetSlot.GetComponent<MyId>().SetID_in_that_cell();
                this.GetComponent<MyId>().SetID_in_that_cell();
            }

            // Set info to the chest or InHand
            if (targetSlot && targetSlot.CompareTag("ChestSlot"))
            {
                targetSlot.GetComponentInParent<ChestCells>().SaveData();
            }
            else
            {
                SimpleSingleton<SaveLoadManager>.Instance.UpdateSlots();
            }

            // The branch above saved the target side, through its parent ChestCells for a chest
            // slot or through UpdateSlots otherwise. This saves the source side, so a
            // chest-to-inventory move saves both containers.
            if (!isChest) SimpleSingleton<SaveLoadManager>.Instance.UpdateSlots();
            else chestManager.SaveData();
        }
        
        currentHover = null;
        
        iconDragger.SetActive(false);
    }
}
