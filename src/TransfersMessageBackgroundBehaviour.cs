/*
 * Shows a modal overlay with a warning panel and a search panel. The warning's Okay button
 * switches to search, which waits three seconds, posts the device id and club name to
 * AddToWaitingTraders.php, prints the reply, then hides the overlay. Other scripts reach it
 * through the static current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransfersMessageBackgroundBehaviour : MonoBehaviour
{
	public static TransfersMessageBackgroundBehaviour current;
	/// <summary>
	/// Transform.Find returns null if the child is renamed.
	/// </summary>
	public Transform WarningMessageBox { get { return transform.Find("WarningMessageBox"); } }
	public Transform SearchMessageBox { get { return transform.Find("SearchMessageBox"); } }
	void Awake ()
	{
		current = this;
	}
	void Start ()
	{
		GetComponent<Button>().onClick.AddListener(delegate{
			// The backdrop closes the overlay only while searching is not shown, since
			// deactivating the object would stop the pending request coroutine.
			if (!SearchMessageBox.gameObject.activeSelf)
			{	close();}
		});
		WarningMessageBox.Find("BackButton").GetComponent<Button>().onClick.AddListener(delegate{
			close();
		});
		WarningMessageBox.Find("OkayButton").GetComponent<Button>().onClick.AddListener(delegate{
			open (1);
		});
		SearchMessageBox.Find("CancelButton").GetComponent<Button>().onClick.AddListener(delegate{
			close();
		});
		// Disabling stops only Update, not the button listeners.
		enabled = false;
	}
	void Update ()
	{
		
	}
	public void open (int openType)
	{
		gameObject.SetActive(true);
		// Values other than 0 or 1 leave both panels as they were.
		switch (openType)
		{
			case 0:
				WarningMessageBox.gameObject.SetActive(true);
				SearchMessageBox.gameObject.SetActive(false);
				break;
			case 1:
				WarningMessageBox.gameObject.SetActive(false);
				SearchMessageBox.gameObject.SetActive(true);
				StartCoroutine(addToWaitingTraders());
				break;
		}
	}
	public void close ()
	{
		gameObject.SetActive(false);
	}
	IEnumerator addToWaitingTraders ()
	{
		// A real-time wait still runs when Time.timeScale is zero.
		yield return new WaitForSecondsRealtime(3);
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("device_id_post", Initializer.savedData.deviceId);
		wwwForm.AddField("club_name_post", Initializer.savedData.clubName);
		using WWW www = new WWW(ServerData.editionUrl + "AddToWaitingTraders.php", wwwForm);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			print (www.text);
		} else {
			print (www.error);
		}
		close();
		yield return null;
	}
}
