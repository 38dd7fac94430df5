/*
 * Slides a cloud along one world axis, chosen by cloudMoveType, toward a target that grows with
 * progress. Each mouse click adds 0.1 to progress, and key H jumps it to 1. SetProgress turns
 * progress into a target of dir * moveDistance * progress from the start point and starts motion.
 * Update then translates at moveSpeed until the cloud reaches or passes the target, and snaps it
 * there. The start point is kept relative to the parent, so the cloud follows a moving parent.
 */
using UnityEngine;

public enum CloudMoveType
{
    up =0,
    down =1,
    left =2,
    right =3
}

public class CloudMoveLogic : MonoBehaviour 
{
    public CloudMoveType cloudMoveType = CloudMoveType.up;
    public float moveSpeed;
    public float moveDistance = 1.0f;
    private Vector3 originalPos = Vector3.zero;
    private Vector3 originalMovePos = Vector3.zero;
    private float progress = 0f;
    private Vector3 dir = Vector3.zero;
    private Vector3 targetPos = Vector3.zero;

    private Vector3 backOriginalPos = Vector3.zero;

	// Use this for initialization
	void Start () 
    {
        originalPos = this.transform.position;
        originalMovePos = originalPos;
        targetPos = Vector3.zero;
        progress = 0f;
        moveSwitch = false;
        // Runs before dir is set and with progress 0, so the target is the start position itself;
        // the first Update steps once, passes it, and snaps back.
        SetProgress(progress);

        // Requires a parent; its starting position is the reference for tracking later parent
        // movement.
        backOriginalPos = this.transform.parent.position;

        switch(cloudMoveType)
        {
            case CloudMoveType.up:
                dir = Vector3.forward;
                break;
            case CloudMoveType.down:
                dir = -Vector3.forward;
                break;
            case CloudMoveType.left:
                dir = -Vector3.right;
                break;
            case CloudMoveType.right:
                dir = Vector3.right;
                break;
        }
	}

    bool moveSwitch = false;
	// Update is called once per frame
	void Update () 
    {
        if(Input.GetKeyDown(KeyCode.H))
        {
            SetProgress(1f);
        }

        // Shifts the start point by how far the parent has moved since Start; e.g. originalPos
        // (2,0,5), parent moved from (0,0,0) to (1,0,0) gives (3,0,5). An already set targetPos is
        // not shifted.
        originalMovePos = originalPos - backOriginalPos + this.transform.parent.position;

        if(moveSwitch)
        {
            this.transform.Translate(dir * moveSpeed * Time.deltaTime, Space.World);
            // Stops when within 0.01 of the target or once past it, so a large step in one frame
            // cannot overshoot forever.
            if(Vector3.Distance(this.transform.position, targetPos) < 0.01f || CheckPos())
            {
                this.transform.position = targetPos;
                moveSwitch = false;
            }
        }
	}

    /// <summary>
    /// Reports whether the cloud has passed the target along its direction of travel; e.g. up moves
    /// toward +z, so a target z below the current z means overshoot.
    /// </summary>
    bool CheckPos()
    {
        switch(cloudMoveType)
        {
            case CloudMoveType.up:
                if(targetPos.z < this.transform.position.z)
                {
                    return true;
                }
                break;
            case CloudMoveType.down:
                if(targetPos.z > this.transform.position.z)
                {
                    return true;
                }
                break;
            case CloudMoveType.left:
                if(targetPos.x > this.transform.position.x)
                {
                    return true;
                }
                break;
            case CloudMoveType.right:
                if(targetPos.x < this.transform.position.x)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    void SetProgress(float p_Progress)
    {
        // Caps progress at 1, so the target never goes beyond moveDistance; the clamped value is
        // stored back, so further clicks keep it at 1.
        if(p_Progress > 1f)
        {
            p_Progress = 1f;
        }
        progress = p_Progress;
        moveSwitch = true;

        // Example: moveDistance 1, progress 0.3, type up gives a target 0.3 units along +z from
        // the start point.
        targetPos = originalMovePos + dir * moveDistance * p_Progress;
    }

    public void OnMouseDown()
    {
        progress += 0.1f;
        SetProgress(progress);
    }

    public void OnMouseUp()
    {
        
    }
}
