/*
 * Runs the transfer list scene: it shows the back button on start, and on Escape returns to the
 * Transfers scene unless the card preview is open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransferListBehaviour : MainCameraBehaviour {

	public enum Modes { TransferList, TransferTargets }
	public static Modes mode;

	public static TransferListBehaviour current = null;

	public Transform CardPreview { get { return Canvas.Find("CardPreview"); } }
	public TransferListCardPreviewBehaviour TransferListCardPreviewBehaviour { get { return CardPreview.GetComponent<TransferListCardPreviewBehaviour>(); } }
	public TransferListMessageBackgroundBehaviour TransferListMessageBackgroundBehaviour { get { return MessageBackground.GetComponent<TransferListMessageBackgroundBehaviour>(); } }

	void Awake() {
		// The static handle lets escapeInstruction run without an instance reference.
		current = this;
	}

	void Start() {
		MenuBehaviour.setBackButtonActive(true);
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			escapeInstruction();
		}
	}

	public static void escapeInstruction() {
		// While the preview is open, Escape is ignored here.
		if (!current.CardPreview.gameObject.activeSelf) {
			TransfersBehaviour.returnIndex = 0;
			SceneManager.LoadScene("Transfers");
		}
	}

}
