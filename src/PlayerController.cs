/*
 * Moves the player one grid unit per arrow-key step, pushing boxes in the way, and drives the
 * walk, push and safe animations. Update reads input and casts a ray one unit ahead to decide
 * whether the step is allowed. It then starts the Move coroutine, which eases the position along
 * animCurve and holds IsMoving while it runs. After each step a flag blocks input until the next
 * FixedUpdate, so a physics step runs between moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static float MoveDuration = 0.2f;

    private static string ColorPropName = "_Color";
    
    private float velocityMult = 3f;
    private Vector2 velocity;

    public bool IsSafe = false;
    public bool IsMoving = false;

    public AnimCurve animCurve;
    
    private GameObject playerModel;

    private HashSet<string> allowedMoveTags;

    private Renderer rend;
    private MaterialPropertyBlock propBlock;
    private Color baseColor;

    private Animator animator;

    /// <summary>
    /// Holds the tags of colliders that do not block a step by themselves; a box must still pass
    /// its own check in IsValidMove.
    /// </summary>
    public PlayerController()
    {
        allowedMoveTags = new HashSet<string>();
        allowedMoveTags.Add("box");
        allowedMoveTags.Add("fire");
        allowedMoveTags.Add("safe_trigger");
        allowedMoveTags.Add("button");
        allowedMoveTags.Add("chem");
    }
    
    private void Awake()
    {
        playerModel = transform.Find("SharedPlayer/SubPlayer").gameObject;

        var dcChild = playerModel.transform.Find("Dr Otto/Dr Otto Rigged/Dr Otto");
        rend = dcChild.GetComponent<Renderer>();
        // Keeps the material's starting color so the fizzle tint can reuse its alpha.
        baseColor = rend.material.GetColor(ColorPropName);
        propBlock = new MaterialPropertyBlock();
        animator = GetComponentInChildren<Animator>();
    }

    private bool fizzling = false;

    [SerializeField] private Color fizzleColorTarget;

    void Update()
    {
        // Runs before the early returns below, so the tint keeps animating while input is blocked.
        if(fizzling) UpdateFizzle();

        if (IsMoving ||  BoxController.ABoxIsTransporting)
        {
            return;
        }

        if (Time.timeScale == 0)
        {
            return;
        }

        if (waitForFixedUpdate) return;
        
        bool leftPress = Input.GetKey(KeyCode.LeftArrow);
        bool rightPress = Input.GetKey(KeyCode.RightArrow);
        bool upPress = Input.GetKey(KeyCode.UpArrow);
        bool downPress = Input.GetKey(KeyCode.DownArrow);
        // Uses only one axis. Horizontal wins over vertical, left over right, and down over up;
        // for example, left plus up gives (-1, 0).
        Vector2 move = new Vector2((leftPress || rightPress) ? (leftPress ? -1 : 1) : 0, (!leftPress && !rightPress && (upPress || downPress)) ? (downPress ? -1 : 1) : 0);

        if (move.magnitude > 0f)
        {
            RotateTowards(move);
            
            if (IsValidMove(move))
            {
                StartMove(move);
                
                BoxController boxToMove = BoxToMove(move);
                if (boxToMove != null)
                {
                    Debug.Log("box detected in front");
                    AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.moveCart);
                    boxToMove.StartMoveWithPairedIfValid(move);
                }
            }

            // Checked again, apart from the move, so the push pose shows against a box even when
            // the step was refused.
            if (BoxToMove(move) != null)
            {
                animator.SetBool("Push", true);
            }
            else
            {
                animator.SetBool("Walk", true);
                animator.SetBool("Push", false);
            }

            
        }
        else
        {
            animator.SetBool("Walk", false);
            animator.SetBool("Push", false);
        }
    }

    private bool waitForFixedUpdate = false;

    void FixedUpdate()
    {
        waitForFixedUpdate = false;
    }

    public void StartMove(Vector2 move)
    {
        StartCoroutine(Move(move));
    }

    private void RotateTowards(Vector2 move)
    {
        
        // Adding 90 makes a downward move give 0 degrees about Z; right gives 90, up 180 and left
        // 270.
        float angle = (Mathf.Atan2(move.y, move.x) * Mathf.Rad2Deg) + 90f;
        playerModel.transform.eulerAngles = new Vector3(0, 0, angle);

    }
    
    public bool IsValidMove(Vector2 move) //assumes only 1 hit
    {
        RaycastHit hit;
        // The ray starts 0.4 units toward negative Z and reaches 1 unit, one grid cell. If nothing
        // is hit, or the hit has an allowed tag and no box, the step is free.
        if (Physics.Raycast(transform.position + Vector3.back * .4f, move, out hit, 1f))
        {
            if (!allowedMoveTags.Contains(hit.collider.tag)) return false;

            BoxController box = hit.collider.GetComponentInParent<BoxController>();
            if (box != null)
            {
                return box.IsValidMove(move);
            }
        }
        return true;
    }

    private BoxController BoxToMove(Vector2 move)
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position + Vector3.back * .4f, move, out hit, 1f))
        {
            // Returns null when the hit collider has no BoxController in its parents, so only
            // boxes get pushed.
            return hit.collider.GetComponentInParent<BoxController>();
        }
        return null;
    }

    IEnumerator Move(Vector2 move)
    {
        IsMoving = true;
        
        Vector2 basePosition = Util.Vector3ToVector2(transform.position);
        // The target is one whole unit away. Assigning a Vector2 to the position sets z to 0.
        Vector2 target = basePosition + move;
        float start = Time.time;
        float duration = MoveDuration;

        while (Time.time - start < duration)
        {
            var normTime = (Time.time - start) / duration;
            var lerpVal = animCurve.curve.Evaluate(normTime);
            
            var pos = Vector2.Lerp(basePosition, target, lerpVal);
            transform.position = pos;
            
            // Past 60% of the step, if no arrow is held, the walk and push poses end before the
            // step finishes.
            if (normTime > .6f && !PressingMove())
            {
                animator.SetBool("Walk", false);
                animator.SetBool("Push", false);
            }
            
            yield return null;
        }

        // The loop exits before normTime reaches 1, so this snaps the player exactly onto the grid
        // cell.
        transform.position = target;
        IsMoving = false;

        waitForFixedUpdate = true;

        if (!PressingMove())
        {
            animator.SetBool("Walk", false);
            animator.SetBool("Push", false);
        }
    }

    private bool PressingMove()
    {
        bool leftPress = Input.GetKey(KeyCode.LeftArrow);
        bool rightPress = Input.GetKey(KeyCode.RightArrow);
        bool upPress = Input.GetKey(KeyCode.UpArrow);
        bool downPress = Input.GetKey(KeyCode.DownArrow);

        return leftPress || rightPress || upPress || downPress;
        
    }
    
    public void MarkSafe(bool safe)
    {
        IsSafe = safe;

        if (safe)
        {
            // Uses the first LevelController found. SafeTrigger calls this on every physics step
            // that the idle player stays inside, so OnPlayerSafe can be reached many times.
            FindObjectOfType<LevelController>().OnPlayerSafe();
            animator.SetBool("IsSafe", true);
        }
        else
        {
            animator.SetBool("IsSafe", false);
        }

    }

    private float fizzleStartTime;
    
    public void Fizzle()
    {
        // Uses unscaled time, so the tint animates even when Time.timeScale is 0.
        fizzleStartTime = Time.unscaledTime;
        fizzling = true;
    }

    private void UpdateFizzle()
    {
        

        const float Speed = 5;
        
        var white = Color.white;
        var colTarget = fizzleColorTarget;
        
        // Goes from 0 to 1 and back with a period of 2π/5, about 1.26 s: white at the start, and
        // fully the target color after about 0.63 s.
        var val = 1 - (Mathf.Cos((Time.unscaledTime - fizzleStartTime) * Speed) + 1) / 2;
        var lerp = Vector3.Lerp(new Vector3(white.r, white.g, white.b), new Vector3(colTarget.r, colTarget.g, colTarget.b), val);
        
        Debug.Log(val);
        
        baseColor.r = lerp.x;
        baseColor.g = lerp.y;
        baseColor.b = lerp.z;

        // The property block overrides the color on this renderer only, without changing the
        // shared material; baseColor keeps its alpha.
        propBlock.SetColor(ColorPropName, baseColor);
        rend.SetPropertyBlock(propBlock);
    }
}
