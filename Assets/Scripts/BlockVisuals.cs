/*
 * Drives a block's Animator through the bools powered, low_power, online and rotateable and the
 * triggers rotate, use and explode. It also pushes connector type and fill values to each
 * ConnectorVisuals in connectors. Update maps the keys O, P, E, U and X to some of these calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockVisuals : MonoBehaviour
{
    public List<ConnectorVisuals> connectors;

    public Animator animator;
    public Transform pusherBaseSpriteTransform;

    /// <summary>
    /// The three power methods set both bools together, so the pair is always off (false, false),
    /// on (true, false) or low (true, true).
    /// </summary>
    public void PowerOn()
    {
        animator.SetBool("powered", true);
        animator.SetBool("low_power", false);
    }

    public void PowerOff()
    {
        animator.SetBool("powered", false);
        animator.SetBool("low_power", false);
    }

    public void PowerLow()
    {
        animator.SetBool("powered", true);
        animator.SetBool("low_power", true);
    }

    public void SetOnline(bool online)
    {
        animator.SetBool("online", online);
    }

    public void SetRotateable(bool value)
    {
        animator.SetBool("rotateable", value);
    }

    public void Rotate()
    {
        animator.SetTrigger("rotate");
    }

    public void Use()
    {
        animator.SetTrigger("use");
    }

    public void Explode()
    {
        animator.SetTrigger("explode");
    }

    public void RotatePusherIconNTimes(int times)
    {
        if (pusherBaseSpriteTransform == null)
            return;
        // Each step is a quarter turn clockwise about z: times 1 gives -90°, times 2 gives -180°.
        pusherBaseSpriteTransform.localRotation = Quaternion.AngleAxis(-90 * times, new Vector3(0, 0, 1));
    }

    public void SetAllConnectorTypes(int value)
    {
        // Null entries are skipped; SetConnectorType itself ignores values outside 0–3 or past the
        // end of the color list.
        foreach (ConnectorVisuals cv in connectors)
        {
            if (cv != null)
            {
                cv.SetConnectorType(value);
            }
        }
    }

    public void SetAllConnectorFilledValueImmediately(float value)
    {
        foreach (ConnectorVisuals cv in connectors)
        {
            if (cv != null)
            {
                cv.SetFilledValueImmediately(value);
            }
        }
    }

    void Update()
    {
        // Key bindings that call these methods directly; no key calls PowerOff or PowerLow.
        if (Input.GetKeyDown(KeyCode.O))
            SetOnline(true);
        if (Input.GetKeyDown(KeyCode.P))
            SetOnline(false);
        if (Input.GetKeyDown(KeyCode.E))
            PowerOn();
        if (Input.GetKeyDown(KeyCode.U))
            Use();
        if (Input.GetKeyDown(KeyCode.X))
            Explode();

    }

}
