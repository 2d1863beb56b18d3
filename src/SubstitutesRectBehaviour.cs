/*
 * Slides a panel up from below its rest position when the tab button is clicked, and back down on
 * the next click. Hovering over the left and right sensors scrolls a horizontal row inside the
 * panel. Update runs only while there is work: the click and sensor-enter handlers enable the
 * component, and Update disables it once a slide finishes. While a sensor is hovered, the slide
 * pauses and the row scrolls instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SubstitutesRectBehaviour : MonoBehaviour {

	/// <summary>
	/// Slide progress runs from 0 (hidden) to maxCounter (shown) in steps of 0.1 per frame, so a
	/// full slide takes ten frames.
	/// </summary>
	float maxCounter = 1;
	float counter;
	float maxCounterReciprocal;
	bool isShowed;

	Vector3 startPos;
	Vector2 size;
	int activeSensorIndex = -1;

	/// <summary>
	/// Each of these properties looks the child up by name on every access.
	/// </summary>
	Transform TabButton { get { return transform.Find("TabButton"); } }
	Transform HLG { get { return transform.Find("HLG"); } }
	Transform SensorsLayout { get { return transform.Find("SensorsLayout"); } }
	Transform LeftSensor { get { return SensorsLayout.Find("LeftSensor"); } }
	Transform RightSensor { get { return SensorsLayout.Find("RightSensor"); } }
	Transform TopSensor { get { return SensorsLayout.Find("TopSensor"); } }
	Transform OpenSensor { get { return SensorsLayout.Find("OpenSensor"); } }

	void Start() {
		maxCounterReciprocal = 1f / maxCounter;
		startPos = transform.localPosition;
		size = GetComponent<RectTransform>().sizeDelta;
		// The panel starts hidden, lowered by its full height.
		transform.localPosition = new Vector3(startPos.x, startPos.y - size.y, startPos.z);

		TabButton.GetComponent<Button>().onClick.AddListener(() => {
			// Hiding leaves the row active until the slide-down reaches 0, where Update
			// deactivates it.
			if (isShowed) { isShowed = false;
			} else {
				isShowed = true;
				HLG.gameObject.SetActive(true);
			}
			enabled = true;
		});

		EventTrigger.Entry leftSensorEnter = new EventTrigger.Entry();
		leftSensorEnter.eventID = EventTriggerType.PointerEnter;
		leftSensorEnter.callback.AddListener((eventData) => {
			enabled = true;
			// Index 0 moves the row right toward x 0, index 1 moves it left, and -1 means no
			// sensor is hovered.
			activeSensorIndex = 0;
		});
		LeftSensor.GetComponent<EventTrigger>().triggers.Add(leftSensorEnter);

		EventTrigger.Entry leftSensorExit = new EventTrigger.Entry();
		leftSensorExit.eventID = EventTriggerType.PointerExit;
		leftSensorExit.callback.AddListener((eventData) => {
			activeSensorIndex = -1;
		});
		LeftSensor.GetComponent<EventTrigger>().triggers.Add(leftSensorExit);

		EventTrigger.Entry rightSensorEnter = new EventTrigger.Entry();
		rightSensorEnter.eventID = EventTriggerType.PointerEnter;
		rightSensorEnter.callback.AddListener((eventData) => {
			enabled = true;
			activeSensorIndex = 1;
		});
		RightSensor.GetComponent<EventTrigger>().triggers.Add(rightSensorEnter);

		EventTrigger.Entry rightSensorExit = new EventTrigger.Entry();
		rightSensorExit.eventID = EventTriggerType.PointerExit;
		rightSensorExit.callback.AddListener((eventData) => {
			activeSensorIndex = -1;
		});
		RightSensor.GetComponent<EventTrigger>().triggers.Add(rightSensorExit);

		Destroy(TopSensor.GetComponent<EventTrigger>());
		Destroy(OpenSensor.GetComponent<EventTrigger>());
		TopSensor.gameObject.SetActive(false);
		OpenSensor.gameObject.SetActive(false);
		Destroy(TopSensor.gameObject);
		Destroy(OpenSensor.gameObject);

		// Update stays off until the tab button or a sensor enables it.
		enabled = false;
	}

	void Update() {
		switch (activeSensorIndex) {
			case 0:
				// Moves 10 units per frame and never past x 0.
				HLG.localPosition = new Vector3(Mathf.Min(0, HLG.localPosition.x + 10), HLG.localPosition.y, HLG.localPosition.z);
				break;
			case 1:
				// The lower bound is canvas width minus row width: a 1500-wide row on a 1000-wide
				// canvas stops at -500.
				HLG.localPosition = new Vector3(Mathf.Max(-HLG.GetComponent<RectTransform>().rect.size.x + Initializer.canvasSize.x, HLG.localPosition.x - 10), HLG.localPosition.y, HLG.localPosition.z);
				break;
		}
		if (!(activeSensorIndex == 0 || activeSensorIndex == 1)) {
			if (isShowed) {
				// Min and Max land the counter exactly on its bounds, so the equality checks can
				// end the animation despite float steps.
				counter = Mathf.Min(counter + .1f, maxCounter);
				// The offset is the height times the remaining fraction, so counter 0.3 lowers the
				// panel by 0.7 of its height.
				transform.localPosition = new Vector3(startPos.x, startPos.y - size.y * maxCounterReciprocal * (maxCounter - counter), startPos.z);
				if (counter == maxCounter) enabled = false;
			} else {
				counter = Mathf.Max(counter - .1f, 0);
				transform.localPosition = new Vector3(startPos.x, startPos.y - size.y * maxCounterReciprocal * (maxCounter - counter), startPos.z);
				if (counter == 0) {
					enabled = false;
					HLG.gameObject.SetActive(false);
				}
			}
		}
	}

	public void activateSensorsLayout() {
		SensorsLayout.gameObject.SetActive(true);
	}

	public void deactivateSensorsLayout() {
		// Resetting the index stops Update from scrolling the row while the sensors are hidden.
		activeSensorIndex = -1;
		SensorsLayout.gameObject.SetActive(false);
	}

}
