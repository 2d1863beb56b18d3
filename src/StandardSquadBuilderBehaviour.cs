/*
 * Keeps the pitch-side state of a squad builder screen: the card being dragged, the slot and link
 * behaviour arrays, and whether the substitutes layout is moving. Canvas comes from
 * MainCameraBehaviour, and the pitch, formation layout and card grabber are found under it by
 * name.
 */
using UnityEngine;

public class StandardSquadBuilderBehaviour : MainCameraBehaviour {

	protected bool isGrabbing;
	protected SquadSlotBehaviour grabbingFSB;

	public static Vector2 pitchMultipliers =  new Vector2(27f, 35f);

	protected SquadSlotBehaviour[] squadSlotBehaviours = new SquadSlotBehaviour[0];
	protected SquadLinkBehaviour[] squadLinkBehaviours = new SquadLinkBehaviour[0];

	protected bool isSubstitutesLayoutMoving;
	protected Vector3 startSubstitutesLayoutPosition;

	public Transform Pitch {
		get {
			return Canvas.Find("Pitch");
		}
	}

	public Transform FormationLayout {
		get {
			return Pitch.Find("FormationLayout");
		}
	}

	public Transform CardGrabber {
		get {
			return Pitch.Find("CardGrabber");
		}
	}

	public SquadSlotBehaviour[] SquadSlotBehaviours {
		get {
			return squadSlotBehaviours;
		}
	}

	public SquadLinkBehaviour[] SquadLinkBehaviours {
		get {
			return squadLinkBehaviours;
		}
	}

	public bool IsGrabbing {
		get {
			return isGrabbing;
		}
		// Releasing hides the grabber and returns the held slot to its normal state; grabbingFSB
		// itself is not cleared here.
		set {
			isGrabbing = value;
			if (isGrabbing) {
				CardGrabber.gameObject.SetActive(true);
			}
			else {
				CardGrabber.gameObject.SetActive(false);
				if (grabbingFSB != null) {
					grabbingFSB.IsClicking = false;
					grabbingFSB.activateCard();
				}
			}
		}
	}

	public SquadSlotBehaviour GrabbingFSB {
		get {
			return grabbingFSB;
		}
		set {
			grabbingFSB = value;
		}
	}

	public bool IsSubstitutesLayoutMoving {
		get {
			return isSubstitutesLayoutMoving;
		}
	}

	public Vector3 StartSubstitutesLayoutPosition {
		get {
			return startSubstitutesLayoutPosition;
		}
	}

	protected Vector3 mouseDistance;

	public static Vector2 canvasSize;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Matches by SquadSlot equality and returns null when no behaviour holds the slot, which
	/// includes the case where the array is still empty.
	/// </summary>
	public SquadSlotBehaviour getSquadSlotBehaviourBySquadSlot(SquadSlot squadSlot) {
		return System.Array.Find(squadSlotBehaviours, (fsb) => fsb.SquadSlot == squadSlot);
	}

	/// <summary>
	/// Setting z to the canvas plane distance makes ScreenToWorldPoint return a point on that
	/// plane. For example, a mouse at (100, 200) with extender (0, 50, 0) is converted from (100,
	/// 250, planeDistance).
	/// </summary>
	public Vector3 getCurrentMousePosition(Vector3 extender) {
		Vector3 position = Input.mousePosition + extender;
		position.z = Canvas.GetComponent<Canvas>().planeDistance;
		return Camera.main.ScreenToWorldPoint(position);
	}

	public void setIsSubstitutesLayoutMoving(bool moving) {
		isSubstitutesLayoutMoving = moving;
	}

}
