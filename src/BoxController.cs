/*
 * Moves a pushable box one grid step at a time and teleports it with a shrink-and-grow animation.
 * A push first runs IsValidMove, which raycasts one unit ahead and recurses through any player or
 * box in the way. StartMoveIfValid then starts the eased slide and pushes whatever is in front
 * along with it. Whenever this box's move succeeds, its paired box is asked to make the same move.
 * A static counter of running transports backs ABoxIsTransporting for every box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxController : MonoBehaviour
{
    /// <summary>
    /// Shared by every box; each transport coroutine counts itself in on entry and out on exit.
    /// </summary>
    public static bool ABoxIsTransporting
    {
        get
        {
            return transportingBoxes > 0;
        }
    }

    /// <summary>
    /// Goes up when a transport coroutine starts and down when it ends or when its box is destroyed
    /// mid-transport; above zero means some box is teleporting.
    /// </summary>
    private static int transportingBoxes = 0;

    private static string ColorPropName = "_Color";

    /// <summary>
    /// Easing for MoveBy: its value at normalized time 0..1 is the fraction of the step already
    /// covered.
    /// </summary>
    public AnimCurve animCurve;
    /// <summary>
    /// Drives the grow-back phase of TransportScale; scaleDownAnimCurve below drives the shrink
    /// phase.
    /// </summary>
    public AnimCurve scaleAnimCurve;

    public AnimCurve scaleDownAnimCurve;

    private bool isMoving = false;

    public bool IsMoving
    {
        get
        {
            return isMoving;
        }
    }
    
    private bool isTransporting = false;

    public bool IsTransporting
    {
        get
        {
            return isTransporting;
        }
    }

    /// <summary>
    /// Optional partner box that attempts the same move whenever this box moves successfully; the
    /// link is one-way unless the partner also references this box.
    /// </summary>
    [SerializeField] private BoxController pairedBox;

    /// <summary>
    /// Tags of colliders a box may move into; hitting any other tag makes the move invalid.
    /// </summary>
    private HashSet<string> allowedMoveTags = new HashSet<string>() { "player", "fire", "button", "box" };

    [SerializeField] private Material fadeMaterial;
    private Material originalMaterial;

    private Renderer rend;
    private MaterialPropertyBlock propBlock;
    private Color baseColor;

    private Animator animator;

    private GameObject scaleItem;
    
    private void Awake()
    {
        // Needs child objects named Cube, with a Renderer, and AnimateMe; if either is absent,
        // Find returns null and these lookups fail.
        Transform obj = transform.Find("Cube");
        rend = obj.GetComponent<Renderer>();
        originalMaterial = rend.material;
        baseColor = rend.material.GetColor(ColorPropName);
        propBlock = new MaterialPropertyBlock();
        animator = gameObject.GetComponentInChildren<Animator>();
        // Only this child is scaled during a teleport, so the root's scale is never changed.
        scaleItem = transform.Find("AnimateMe").gameObject;
    }

    private void OnDestroy()
    {
        // A transport cut off by a scene load never reaches its end, so it counts itself out here.
        if (isTransporting)
        {
            transportingBoxes--;
        }
    }

    /// <summary>
    /// The partner is tried only after this box's move succeeds, and it runs its own validity
    /// check, so it stays put if its path is blocked.
    /// </summary>
    public void StartMoveWithPairedIfValid(Vector2 move)
    {
        bool success = StartMoveIfValid(move);
        if (pairedBox != null && success)
        {
            pairedBox.StartMoveIfValid(move);
        }
    }

    /// <summary>
    /// Checks validity, then starts this box's slide and pushes the player or box in the next cell;
    /// returns false, with nothing moved, when blocked.
    /// </summary>
    private bool StartMoveIfValid(Vector2 move)
    {
        if (IsValidMove(move))
        {
            StartCoroutine(MoveBy(move));
            PlayerController player = PlayerToMove(move);
            if (player != null)
            {
                player.StartMove(move);
            }

            BoxController box = BoxToMove(move);
            // The paired box is skipped here because it moves through the pairing instead of being
            // pushed; pushing it as well would start a second slide.
            if (box != null && box != pairedBox)
            {
                box.StartMoveWithPairedIfValid(move);
            }
            return true;
        }

        return false;
    }

    private PlayerController PlayerToMove(Vector2 move)
    {
        // Rays start 0.4 units toward negative z and reach one unit, so only the neighbouring cell
        // in the move direction is probed; the Vector2 move becomes a direction with z = 0.
        Vector3 center = transform.position + Vector3.back * 0.4f;
        RaycastHit hit;
        if (Physics.Raycast(center, move, out hit, 1f))
        {
            return hit.collider.GetComponentInParent<PlayerController>();
        }
        return null;
    }
    private BoxController BoxToMove(Vector2 move)
    {
        Vector3 center = transform.position + Vector3.back * 0.4f;
        RaycastHit hit;
        if (Physics.Raycast(center, move, out hit, 1f))
        {
            return hit.collider.GetComponentInParent<BoxController>();
        }
        return null;
    }

    /// <summary>
    /// Slides the box from its current position to position + move, taking
    /// PlayerController.MoveDuration as its length.
    /// </summary>
    public IEnumerator MoveBy(Vector2 move)
    {
        isMoving = true;
        
        // Working in 2D drops z, and assigning a Vector2 to transform.position sets z to 0, so the
        // box sits on the z = 0 plane while moving.
        Vector2 basePosition = Util.Vector3ToVector2(transform.position);
        Vector2 target = basePosition + move;
        float start = Time.time;
        float duration = PlayerController.MoveDuration;
        float time;
        while (Time.time - start < duration)
        {
            // Example: with duration 0.2 and 0.05 s elapsed, time is 0.25, and the curve maps it
            // to the fraction of the step covered.
            time = (Time.time - start) / duration;
            float coefficient = animCurve.curve.Evaluate(time);
            Vector2 newPosition = Vector2.Lerp(basePosition, target, coefficient);
            transform.position = newPosition;
            yield return null;
        }
        // Snaps to the exact target, because the loop exits on the first frame past the duration,
        // before the curve has reached its end.
        transform.position = target;

        isMoving = false;
    }

    /// <summary>
    /// The move is valid when the next cell is empty, or holds an allowed-tag object that is
    /// neither player nor box, or holds a player or box that can itself move the same way; the
    /// recursion walks a whole row of pushables.
    /// </summary>
    public bool IsValidMove(Vector2 move)
    {
        Vector3 center = transform.position + Vector3.back * 0.4f;
        RaycastHit hit;
        if (Physics.Raycast(center, move, out hit, 1f))
        {
            if (!allowedMoveTags.Contains(hit.collider.tag))
            {
                return false;
            }
            
            PlayerController player = hit.collider.GetComponentInParent<PlayerController>();
            if (player != null)
            {
                return player.IsValidMove(move);
            }

            BoxController box = hit.collider.GetComponentInParent<BoxController>();
            if (box != null)
            {
                return box.IsValidMove(move);
            }

        }
        return true;
        
    }

    /// <summary>
    /// Refuses with only a log message when any player or box already sits at destination; Unity's
    /// Vector3 == compares within a small tolerance, so positions must line up.
    /// </summary>
    public void StartTransport(Vector3 destination)
    {
        // Find the player or box on the destination
        PlayerController[] players = FindObjectsOfType<PlayerController>();
        foreach(var player in players)
        {
            if(player.transform.position == destination)
            {
                Debug.Log("player blocking");
                return;
            }
        }
        BoxController[] boxes = FindObjectsOfType<BoxController>();
        foreach(var box in boxes)
        {
            if(box.transform.position == destination)
            {
                Debug.Log("box blocking");
                return;
            }
        }
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.teleport);

        StartCoroutine(TransportScale(destination));

    }

    /// <summary>
    /// Shrinks the AnimateMe child to zero over 0.2 s, jumps the box to destination, then grows it
    /// back over another 0.2 s.
    /// </summary>
    private IEnumerator TransportScale(Vector3 destination)
    {
        isTransporting = true;
        transportingBoxes++;

        float startTime = Time.time;
        float duration = 0.2f;
        while(startTime + duration > Time.time)
        {
            float t = (Time.time - startTime) / duration;
            scaleItem.transform.localScale = Vector3.one * Mathf.Lerp(1f, 0f, scaleDownAnimCurve.curve.Evaluate(t));
            yield return null;
        }

        transform.position = destination;

        startTime = Time.time;
        while(startTime + duration > Time.time)
        {
            float t = (Time.time - startTime) / duration;
            // LerpUnclamped passes curve values above 1 straight through, so the box can briefly
            // exceed full size; the line after the loop restores a scale of exactly 1.
            scaleItem.transform.localScale = Vector3.one * Mathf.LerpUnclamped(0f, 1f, scaleAnimCurve.curve.Evaluate(t));
            yield return null;
        }
        scaleItem.transform.localScale = Vector3.one;
        

        isTransporting = false;
        transportingBoxes--;
    }

    private IEnumerator TransportAni(Vector3 destination)
    {
        isTransporting = true;
        transportingBoxes++;

        animator.SetBool("TeleportExit", true);
        yield return new WaitForSeconds(0.2f);
        animator.SetBool("TeleportExit", false);
        transform.position = destination;
        animator.SetBool("TeleportEnter", true);
        yield return new WaitForSeconds(0.2f);
        animator.SetBool("TeleportEnter", false);


        isTransporting = false;
        transportingBoxes--;
    }

    private IEnumerator TransportLegacy(Vector3 destination)
    {
        isTransporting = true;
        transportingBoxes++;

        // Fade out
        rend.material = fadeMaterial;
        float startTime = Time.time;
        float duration = 0.2f;
        float initialAlpha = baseColor.a;
        while (startTime + duration > Time.time)
        {
            baseColor.a = initialAlpha - Mathf.Clamp((Time.time - startTime) / duration, 0f, initialAlpha);
            propBlock.SetColor(ColorPropName, baseColor);
            rend.SetPropertyBlock(propBlock);
            yield return null;
        }

        transform.position = destination;

        // Fade in
        startTime = Time.time;
        while (startTime + duration > Time.time)
        {
            float t = (Time.time - startTime) / duration;
            baseColor.a = initialAlpha * t;
            propBlock.SetColor(ColorPropName, baseColor);
            rend.SetPropertyBlock(propBlock);
            yield return null;
        }
        baseColor.a = 1f;
        propBlock.SetColor(ColorPropName, baseColor);
        rend.SetPropertyBlock(propBlock);
        
        isTransporting = false;
        transportingBoxes--;
        rend.material = originalMaterial;
        Debug.Log(baseColor);
    }

}
