/*
 * Exposes methods that animation events call to drive a tutorial's block and charge visuals,
 * addressed by index into lists assigned in the inspector. The per-tutorial event methods combine
 * the general helpers (activate charges, fill connectors, refresh colors) and set specific
 * connectors by fixed indices, so they depend on how the lists are ordered in the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TutorialAnimationDriverScript : MonoBehaviour {

    public List<BlockVisuals> blockBehaviours;
    public List<ChargeScript> chargeBehaviours;
    
    public List<Animator> extraAnimators;

    /// <summary>
    /// Indices past the end of blockBehaviours are ignored, so an event naming a block beyond the
    /// list does nothing.
    /// </summary>
    public void RotateBlock(int blockIndex)
    {
        if(blockIndex > blockBehaviours.Count - 1) return;
        blockBehaviours[blockIndex].Rotate();
    }

    public void ExplodeBlock(int blockIndex)
    {
        if(blockIndex > blockBehaviours.Count - 1) return;
        blockBehaviours[blockIndex].Explode();
    }

    /// <summary>
    /// Animation events pass a single parameter, so each bool variant is wrapped in a one-argument
    /// method.
    /// </summary>
    public void SetRotateableOn(int blockIndex)
    {
        _SetRotateable(blockIndex, true);
    }

    public void SetRotateableOff(int blockIndex)
    {
        _SetRotateable(blockIndex, false);
    }

    // use with animation events
    public void _SetRotateable(int blockIndex, bool value)
    {
        if(blockIndex > blockBehaviours.Count - 1) return;
        blockBehaviours[blockIndex].SetRotateable(value);
    }

    public void SetOnline(int blockIndex)
    {
        _SetOnline(blockIndex, true);
    }

    public void SetOffline(int blockIndex)
    {
        _SetOnline(blockIndex, false);
    }

    public void _SetOnline(int blockIndex, bool value)
    {
        if(blockIndex > blockBehaviours.Count - 1) return;
        blockBehaviours[blockIndex].SetOnline(value);
    }

    /// <summary>
    /// Refreshes every connector's color to match its current state; every tutorial event method
    /// below ends with it.
    /// </summary>
    public void SetCorrectConnectorColor()
    {
        foreach(BlockVisuals bv in blockBehaviours){
            foreach(ConnectorVisuals cv in bv.connectors){
                cv.RefreshVisualColor();
            }
        }
    }

    /// <summary>
    /// Flips the block's active state instead of setting it, so two calls restore it.
    /// </summary>
    public void SetGameObjectActive(int blockIndex)
    {
        blockBehaviours[blockIndex].gameObject.SetActive(!blockBehaviours[blockIndex].gameObject.activeSelf);
    }

    public void SetChargeActive(int chargeIndex)
    {
        _SetChargeActive(chargeIndex, true);
    }

    public void SetChargePassive(int chargeIndex)
    {
        _SetChargeActive(chargeIndex, false);
    }

    public void _SetChargeActive(int chargeIndex, bool value)
    {
        if(chargeIndex > chargeBehaviours.Count - 1) return;
        chargeBehaviours[chargeIndex].SetActive(value);
    }

    /// <summary>
    /// Null entries in chargeBehaviours are skipped here, unlike in _SetChargeActive.
    /// </summary>
    public void ActivateAllCharges(){
        foreach(ChargeScript c in chargeBehaviours){
            if(c != null) c.SetActive(true);
        }
    }

    public void ConnectAllConnectors()
    {
        foreach(BlockVisuals bv in blockBehaviours){
            bv.SetAllConnectorFilledValueImmediately(1f);
        }
    }

    public void Tutorial_Help_view_Event(){
        ActivateAllCharges();
        ConnectAllConnectors();
        SetCorrectConnectorColor();
    }

    public void Tutorial3_Event1(){
        ActivateAllCharges();
        ConnectAllConnectors();
        SetCorrectConnectorColor();
    }

    public void Tutorial4_Event1(){
        ActivateAllCharges();
        SetCorrectConnectorColor();
    }

    /// <summary>
    /// Fills and retypes the connectors of blocks 0 to 4 only, so the list needs at least five
    /// blocks.
    /// </summary>
    public void Tutorial5_Event1(){
        ActivateAllCharges();
        foreach(int i in Enumerable.Range(0,5)){
            blockBehaviours[i].SetAllConnectorFilledValueImmediately(1f);
            blockBehaviours[i].SetAllConnectorTypes(1);
        }
        SetCorrectConnectorColor();
    }

    public void Tutorial6_Event1(){
        ActivateAllCharges();
        foreach(int i in Enumerable.Range(0,5)){
            blockBehaviours[i].SetAllConnectorFilledValueImmediately(1f);
            blockBehaviours[i].SetAllConnectorTypes(1);
        }
        SetCorrectConnectorColor();
    }

    /// <summary>
    /// Block 5's connectors 0 and 2 are filled and 1 and 3 are emptied. The first extra animator
    /// jumps to the start of its rotate state on the rotation layer and stays frozen at speed 0
    /// until Event2.
    /// </summary>
    public void Tutorial7_Event1(){
        ActivateAllCharges();
        ConnectAllConnectors();
        blockBehaviours[5].connectors[0].SetFilledValueImmediately(1f);
        blockBehaviours[5].connectors[1].SetFilledValueImmediately(0f);
        blockBehaviours[5].connectors[2].SetFilledValueImmediately(1f);
        blockBehaviours[5].connectors[3].SetFilledValueImmediately(0f);
        int layerIndex = extraAnimators[0].GetLayerIndex("rotation");
        extraAnimators[0].CrossFade("rotate",0f,layerIndex,0f);
        extraAnimators[0].speed = 0;
        SetCorrectConnectorColor();
    }
    /// <summary>
    /// Resumes the frozen rotation and moves block 5's connections to connectors 1 and 3, while
    /// block 2 connector 2 and block 8 connector 0 stay disconnected until Event3 reconnects them.
    /// </summary>
    public void Tutorial7_Event2(){
        extraAnimators[0].speed = 1f;
        blockBehaviours[2].connectors[2].SetConnectionStatus(false);
        blockBehaviours[8].connectors[0].SetConnectionStatus(false);
        blockBehaviours[5].connectors[0].SetConnectionStatus(false);
        blockBehaviours[5].connectors[1].SetConnectionStatus(true);
        blockBehaviours[5].connectors[2].SetConnectionStatus(false);
        blockBehaviours[5].connectors[3].SetConnectionStatus(true);
        SetCorrectConnectorColor();
    }
    public void Tutorial7_Event3(){
        blockBehaviours[2].connectors[2].SetConnectionStatus(true);
        blockBehaviours[8].connectors[0].SetConnectionStatus(true);
        SetCorrectConnectorColor();
    }
}
