/*
 * Runs a screen of social-page links: buttons either open an external page or switch from the main
 * layout to one of three sub-layouts. Escape steps back from a sub-layout to the main layout, and
 * from the main layout loads previousSceneName. Opening the Instagram layout starts a coroutine
 * chain that asks the server for a live giveaway, then downloads the pack, then its image, filling
 * the layout at each step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StayUpdatedBehaviour : MonoBehaviour {

	/// <summary>
	/// Must be set before this scene loads, because escapeInstruction loads it when the main layout
	/// is showing.
	/// </summary>
	public static string previousSceneName;

	#region STATIC VARS
	public static StayUpdatedBehaviour current;

	/// <summary>
	/// This field is static, so it keeps the result of the last live-event check across scene loads
	/// and decides the LiveEvent badge in Start.
	/// </summary>
	public static bool isAvailable = false;

	public static GiveawayPack giveawayPack;
	#endregion

	#region ELEMENTS
	public Transform Canvas {
		get {
			return this.transform.Find("Canvas");
		}
	}
	public Transform MainLayout {
		get {
			return Canvas.Find("MainLayout");
		}
	}
	public Transform FacebookButton {
		get {
			return MainLayout.Find("FacebookButton");
		}
	}
	public Transform InstagramButton {
		get {
			return MainLayout.Find("InstagramButton");
		}
	}
	public Transform TwitterButton {
		get {
			return MainLayout.Find("TwitterButton");
		}
	}
	public Transform YouTubeButton {
		get {
			return MainLayout.Find("YouTubeButton");
		}
	}

	public Transform InstagramLayout {
		get {
			return Canvas.Find("InstagramLayout");
		}
	}
	public Transform InstagramFollowButton {
		get {
			return InstagramLayout.Find("FollowButton");
		}
	}

	public Transform TwitterLayout {
		get {
			return Canvas.Find("TwitterLayout");
		}
	}
	public Transform TwitterFollowButton {
		get {
			return TwitterLayout.Find("FollowButton");
		}
	}

	public Transform YouTubeLayout {
		get {
			return Canvas.Find("YouTubeLayout");
		}
	}
	public Transform YouTubeSubscribeButton {
		get {
			return YouTubeLayout.Find("SubscribeButton");
		}
	}
	public Transform YouTubeWatchVideosButton {
		get {
			return YouTubeLayout.Find("WatchVideosButton");
		}
	}
	#endregion

	// Use this for initialization
	void Start () {
		// escapeInstruction is static and goes through current, so it needs Start to have run.
		current = this;

		FacebookButton.GetComponent<Button>().onClick.AddListener(() => {
			Application.OpenURL("https://www.facebook.com/samplepage/");
		});
		InstagramButton.GetComponent<Button>().onClick.AddListener(() => {
			openLayout(1);
		});
		TwitterButton.GetComponent<Button>().onClick.AddListener(() => {
			openLayout(2);
		});
		YouTubeButton.GetComponent<Button>().onClick.AddListener(() => {
			openLayout(3);
		});

		InstagramLayout.Find("EventImage").GetComponent<Button>().onClick.AddListener(() => {
			Application.OpenURL("https://www.instagram.com/samplepage");
		});
		InstagramFollowButton.GetComponent<Button>().onClick.AddListener(() => {
			Application.OpenURL("https://www.instagram.com/samplepage");
		});
		TwitterFollowButton.GetComponent<Button>().onClick.AddListener(() => {
			Application.OpenURL("https://twitter.com/samplepage");
		});
		YouTubeSubscribeButton.GetComponent<Button>().onClick.AddListener(() => {
			Application.OpenURL("https://www.youtube.com/channel/YOUR_CHANNEL_ID");
		});
		YouTubeWatchVideosButton.GetComponent<Button>().onClick.AddListener(() => {
			Application.OpenURL("https://www.youtube.com/results?search_query=chemistry+master+18");
		});

		if (isAvailable) {
			InstagramButton.Find("LiveEvent").gameObject.SetActive(true);
		}
		else {
			InstagramButton.Find("LiveEvent").gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			escapeInstruction();
		}
	}

	/// <summary>
	/// When a sub-layout is open the main layout is inactive, so that state alone decides between
	/// closing the sub-layout and leaving the scene.
	/// </summary>
	public static void escapeInstruction() {
		if (!current.MainLayout.gameObject.activeSelf) {
			current.closeLayout();
		}
		else {
			SceneManager.LoadScene(StayUpdatedBehaviour.previousSceneName);
		}
	}

	/// <summary>
	/// Index 1 also starts a fresh live-event fetch each time it opens; an index outside 1–3 hides
	/// the main layout and opens nothing.
	/// </summary>
	public void openLayout(int index) {
		MainLayout.gameObject.SetActive(false);
		MenuBehaviour.setBackButtonActive(true);
		switch (index) {
			case 1:
				InstagramLayout.gameObject.SetActive(true);
				StartCoroutine(getLiveEvent());
				break;
			case 2:
				TwitterLayout.gameObject.SetActive(true);
				break;
			case 3:
				YouTubeLayout.gameObject.SetActive(true);
				break;
		}
	}

	public void closeLayout() {
		InstagramLayout.gameObject.SetActive(false);
		TwitterLayout.gameObject.SetActive(false);
		YouTubeLayout.gameObject.SetActive(false);
		MenuBehaviour.setBackButtonActive(false);
		MainLayout.gameObject.SetActive(true);
	}

	public IEnumerator getLiveEvent() {
		WWWForm form = new WWWForm();

		// The checker response is a semicolon-separated list of integers with empty pieces
		// dropped, and index 2 is the giveaway pack id, with -1 meaning none. For example,
		// "3;7;12;" gives [3, 7, 12] and loads GiveawayPack12.txt, while "3;7;-1" shows no event.
		// Fewer than three values or a non-numeric piece makes this coroutine throw.
		WWW www = new WWW(ServerData.mainUrl + "GetCheckers.php", form);
		yield return www;


		if (string.IsNullOrEmpty(www.error)) {
			List<int> updatesChecker = new List<int>();

			List<string> strings = www.text.Split(';').ToList();
			strings.RemoveAll(string.IsNullOrEmpty);

			foreach (string str in strings) {
				updatesChecker.Add(System.Convert.ToInt32(str));
			}

			int gpId = updatesChecker[2];

			if (gpId == -1) {
				isAvailable = false;
				giveawayPack = null;
				setAsNoActiveEvent();
			}
			else {
				isAvailable = true;
				www = new WWW(ServerData.packsUrl + "GiveawayPacks/GiveawayPack" + gpId + ".txt");

				yield return www;

				if (string.IsNullOrEmpty(www.error)) {
					giveawayPack = new GiveawayPack();
					// SaveManager fills the pack from the download before its title and
					// description are shown.
					SaveManager.LoadBinFromWWW(ref giveawayPack, www);

					InstagramLayout.Find("Text").gameObject.SetActive(true);
					InstagramLayout.Find("Text").GetComponent<Text>().text = "NEW LIVE GIVEAWAY!";
					InstagramLayout.Find("Text (1)").GetComponent<Text>().text = giveawayPack.title;
					InstagramLayout.Find("EventImage").gameObject.SetActive(true);
					InstagramLayout.Find("Text (2)").GetComponent<Text>().text = giveawayPack.description;
					InstagramLayout.Find("FollowButton").Find("Text").GetComponent<Text>().text = "ENTER NOW!";

					// The image loads in its own coroutine, so the texts appear before it arrives.
					yield return null;

					StartCoroutine(loadImage(giveawayPack.imageName));
				}
				else {
					setAsNoActiveEvent();
				}
			}
		}
		else {
			setAsNoActiveEvent();
		}

		yield return null;
	}

	/// <summary>
	/// Resets the Instagram layout to its no-event texts and hides the image. The black color is
	/// replaced with white only when a giveaway image loads.
	/// </summary>
	void setAsNoActiveEvent() {
		InstagramLayout.Find("Text").gameObject.SetActive(false);
		InstagramLayout.Find("Text (1)").GetComponent<Text>().text = "NO ACTIVE EVENTS";
		InstagramLayout.Find("EventImage").gameObject.SetActive(false);
		InstagramLayout.Find("EventImage").GetComponent<Image>().color = Color.black;
		InstagramLayout.Find("Text (2)").GetComponent<Text>().text = "FOLLOW THE INSTAGRAM PAGE TO STAY UPDATED ABOUT NEW EVENTS AND GIVEAWAYS!";
		InstagramLayout.Find("FollowButton").Find("Text").GetComponent<Text>().text = "FOLLOW!";
	}

	IEnumerator loadImage(string imageName) {
		yield return null;
		WWW www = new WWW(ServerData.imagesUrl + "Giveaways/" + imageName + ".png");
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			Texture2D imgTexture = www.texture;
			// The sprite covers the whole texture with a centered pivot; on a failed download the
			// image keeps its previous sprite and color.
			Sprite sprite = Sprite.Create(imgTexture, new Rect(0f, 0f, imgTexture.width, imgTexture.height), new Vector2(0.5f, 0.5f));
			InstagramLayout.Find("EventImage").GetComponent<Image>().sprite = sprite;
			InstagramLayout.Find("EventImage").GetComponent<Image>().color = Color.white;
		}
		yield return null;
	}
}
