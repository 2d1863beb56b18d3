using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SubstitutesRectBehaviour : MonoBehaviour {

	float maxCounter = 1;
	float counter;
	float maxCounterReciprocal;
	bool isShowed;

	Vector3 startPos;
	Vector2 size;
	int activeSensorIndex = -1;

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
		transform.localPosition = new Vector3(startPos.x, startPos.y - size.y, startPos.z);

		TabButton.GetComponent<Button>().onClick.AddListener(() => {
			if (isShowed) { isShowed = false;
			} else {
				isShowed = true;
				HLG.gameObject.SetActive(true);
			}
			enabled = true;
		});

		EventTrigger.Entry entry1 = new EventTrigger.Entry();
		entry1.eventID = EventTriggerType.PointerEnter;
		entry1.callback.AddListener((eventData) => {
			enabled = true;
			activeSensorIndex = 0;
		});
		LeftSensor.GetComponent<EventTrigger>().triggers.Add(entry1);

		EventTrigger.Entry entry2 = new EventTrigger.Entry();
		entry2.eventID = EventTriggerType.PointerExit;
		entry2.callback.AddListener((eventData) => {
			activeSensorIndex = -1;
		});
		LeftSensor.GetComponent<EventTrigger>().triggers.Add(entry2);

		EventTrigger.Entry entry3 = new EventTrigger.Entry();
		entry3.eventID = EventTriggerType.PointerEnter;
		entry3.callback.AddListener((eventData) => {
			enabled = true;
			activeSensorIndex = 1;
		});
		RightSensor.GetComponent<EventTrigger>().triggers.Add(entry3);

		EventTrigger.Entry entry4 = new EventTrigger.Entry();
		entry4.eventID = EventTriggerType.PointerExit;
		entry4.callback.AddListener((eventData) => {
			activeSensorIndex = -1;
		});
		RightSensor.GetComponent<EventTrigger>().triggers.Add(entry4);

		Destroy(TopSensor.GetComponent<EventTrigger>());
		Destroy(OpenSensor.GetComponent<EventTrigger>());
		TopSensor.gameObject.SetActive(false);
		OpenSensor.gameObject.SetActive(false);
		Destroy(TopSensor.gameObject);
		Destroy(OpenSensor.gameObject);

		enabled = false;
	}

	void Update() {
		switch (activeSensorIndex) {
			case 0:
				HLG.localPosition = new Vector3(Mathf.Min(0, HLG.localPosition.x + 10), HLG.localPosition.y, HLG.localPosition.z);
				break;
			case 1:
				HLG.localPosition = new Vector3(Mathf.Max(-HLG.GetComponent<RectTransform>().rect.size.x + Initializer.canvasSize.x, HLG.localPosition.x - 10), HLG.localPosition.y, HLG.localPosition.z);
				break;
		}
		if (!(activeSensorIndex == 0 || activeSensorIndex == 1)) {
			if (isShowed) {
				counter = Mathf.Min(counter + .1f, maxCounter);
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
		activeSensorIndex = -1;
		SensorsLayout.gameObject.SetActive(false);
	}

}
