/*
 * Runs the squad builder's message panel, which either starts a fresh squad or stores the current
 * one in the saved squad list. Other code calls open with a mode. open shows the background panel,
 * chooses which of the text, name field and buttons are visible, and rewires the Cancel and Save
 * buttons for that step. The button handlers change the static squad fields on
 * SquadBuilderBehaviour and write the whole of Initializer.savedData through
 * SaveManager.EncryptedSave. close only hides the background, so whatever a handler set on the
 * children stays there until the next open rewrites it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Linq;
using System;

public class SquadBuilderMessageCanvasBehaviour : MonoBehaviour
{
    #region VARIABLES

         

    #endregion
    #region METHODS

        #region GETTERS
        /// <summary>
        /// Each getter looks its child up by name on every access, walking MessageBackground, then
        /// MessageBox, then the child. Nothing is cached, and Transform.Find returns null if an
        /// object is renamed.
        /// </summary>
        public Transform MessageBackground
        {
            get
            {
                return transform.Find("MessageBackground");
            }
        }
        public Transform MessageBox
        {
            get
            {
                return this.MessageBackground.Find("MessageBox");
            }
        }
        public Transform MessageText
        {
            get
            {
                return this.MessageBox.Find("Text");
            }
        }
        public Transform SquadName
        {
            get
            {
                return this.MessageBox.Find("SquadName");
            }
        }
        public Transform CancelButton
        {
            get
            {
                return this.MessageBox.Find("CancelButton");
            }
        }
        public Transform SaveButton
        {
            get
            {
                return this.MessageBox.Find("SaveButton");
            }
        }
        #endregion GETTERS

        #region UNITY_METHODS

            void Start()
        {
            // Pressing the background closes the panel in every mode without running any Save or
            // OK handler.
            this.MessageBackground.GetComponent<Button>().onClick.AddListener(() => this.close());
        }

        // Update is called once per frame
        void Update()
        {

        }

        #endregion UNITY_METHODS

        #region METHODS

        /// <summary>
        /// Mode 0 offers a new squad and mode 1 saves the current one. Any other value shows the
        /// background with the children as the previous open left them.
        /// </summary>
        public void open(int mode)
        {
            this.MessageBackground.gameObject.SetActive(true);
            switch(mode)
            {
                case 0: //NEW SQUAD
                    this.MessageText.gameObject.SetActive(true);
                    this.MessageText.GetComponent<Text>().text = "Do you want to create a new squad?" ;
                    
                    this.SquadName.gameObject.SetActive(false);
                    this.CancelButton.gameObject.SetActive(true);
                    // Each open clears the listeners before adding its own because the same
                    // buttons are reused across opens. Without this, one press would also run the
                    // handlers left by earlier opens.
                    this.CancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    this.CancelButton.GetComponent<Button>().onClick.AddListener(() => this.close());

                    this.SaveButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    this.SaveButton.Find("Text").GetComponent<Text>().text = "Yes";
                    this.SaveButton.GetComponent<Button>().onClick.AddListener( () =>
                    {
                        // Squad and currentUnsavedSquad are set to the same new default squad, and
                        // isFromSaved is set to false so it is not treated as a stored squad.
                        SquadBuilderBehaviour.currentUnsavedSquad = new Squad("My Squad", Squad.SquadTypes.ChemistryInfluenced, Formation.list[0]);
                        SquadBuilderBehaviour.Squad = SquadBuilderBehaviour.currentUnsavedSquad;
                        SquadBuilderBehaviour.isFromSaved = false;
                        this.close();
                    });
                    break;
                case 1:
                    // A squad whose Id is already in the saved list is overwritten at once,
                    // without asking for a name. This check comes before the limit check, so an
                    // existing squad can still be saved when the list is full.
                    if (Initializer.savedData.mySquadTagsCollection.list.Exists(st => st.id == SquadBuilderBehaviour.Squad.Id)) //Saves current squad
                    {
                        // Replacing the entry at the found index keeps the list's count and order,
                        // and the whole savedData is then written, not just this entry.
                        Initializer.savedData.mySquadTagsCollection.list[Initializer.savedData.mySquadTagsCollection.list.FindIndex(st => st.id == SquadBuilderBehaviour.Squad.Id)] = new SquadTagsCollector.SquadTag(SquadBuilderBehaviour.Squad);
                        SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

                        // Only the unsaved slot is reset to a default squad;
                        // SquadBuilderBehaviour.Squad keeps pointing at the squad just saved.
                        SquadBuilderBehaviour.currentUnsavedSquad = new Squad("My Squad", Squad.SquadTypes.ChemistryInfluenced, Formation.list[0]);
                        this.MessageText.gameObject.SetActive(true);
                        this.MessageText.GetComponent<Text>().text = "The squad has been saved.";

                        this.SquadName.gameObject.SetActive(false);
                        this.CancelButton.gameObject.SetActive(false);
                        this.SaveButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        this.SaveButton.Find("Text").GetComponent<Text>().text = "OK";
                        this.SaveButton.GetComponent<Button>().onClick.AddListener( () =>
                        {
                            // The shared button's label is set back to Save before closing, since
                            // this step changed it to OK.
                            this.SaveButton.Find("Text").GetComponent<Text>().text = "Save";
                            this.close();
                        });
                    }
                    else if (Initializer.savedData.mySquadTagsCollection.list.Count < Initializer.savedData.maxSaveableSquads)
                    {
                        this.MessageText.gameObject.SetActive(false);
                        this.SquadName.gameObject.SetActive(true);
                        InputField squadNameInputField = this.SquadName.Find("InputField").GetComponent<InputField>();

                        // The field starts with the current squad name and an empty error line.
                        // The error line is cleared only here, so a shown error stays until the
                        // panel is opened again.
                        squadNameInputField.text = SquadBuilderBehaviour.Squad.Name;
                        this.SquadName.Find("ErrorText").GetComponent<Text>().text = "";
                        squadNameInputField.onValueChanged.RemoveAllListeners();
                        // Setting the text inside the handler raises onValueChanged again, but the
                        // length is then exactly maxLength and the branch is skipped. For example,
                        // typing a 16th character cuts the text back to its first 15 and shows the
                        // error.
                        squadNameInputField.onValueChanged.AddListener((eventData) =>
                        {
                            int maxLength = 15;
                            if (squadNameInputField.text.Length > maxLength)
                            {
                                squadNameInputField.text = squadNameInputField.text.Substring(0, maxLength);
                                this.SquadName.Find("ErrorText").GetComponent<Text>().text = "The squad name can't be longer than " + maxLength + " characters";
                            }
                        });

                        this.CancelButton.gameObject.SetActive(true);
                        this.CancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        this.CancelButton.GetComponent<Button>().onClick.AddListener(() => this.close());

                        this.SaveButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        this.SaveButton.Find("Text").GetComponent<Text>().text = "Save";
                        this.SaveButton.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            // Names must be unique among saved squads by exact, case-sensitive
                            // comparison. On a clash nothing is saved and the panel stays open
                            // showing the error.
                            if (!Initializer.savedData.mySquadTagsCollection.list.Exists(st => st.name == squadNameInputField.text))
                            {
                                // The name is written onto the squad before the SquadTag is built
                                // from it.
                                SquadBuilderBehaviour.Squad.Name = squadNameInputField.text;
                                Initializer.savedData.mySquadTagsCollection.list.Add( new SquadTagsCollector.SquadTag(SquadBuilderBehaviour.Squad));
                                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

                                SquadBuilderBehaviour.currentUnsavedSquad = new Squad("My Squad", Squad.SquadTypes.ChemistryInfluenced, Formation.list[0]);
                                this.MessageText.gameObject.SetActive(true);
                                this.MessageText.GetComponent<Text>().text = "The squad has been saved.";

                                this.SquadName.gameObject.SetActive(false);
                                this.CancelButton.gameObject.SetActive(false);
                                // The panel then turns in place into a confirmation: the name
                                // field and Cancel are hidden, and Save becomes an OK button that
                                // closes.
                                this.SaveButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                this.SaveButton.Find("Text").GetComponent<Text>().text = "OK";
                                this.SaveButton.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    this.SaveButton.Find("Text").GetComponent<Text>().text = "Save";
                                    this.close();
                                });
                            }
                            else
                            {
                                this.SquadName.Find("ErrorText").GetComponent<Text>().text = "A squad with this name already exists";
                            }
                        });
                    }
                    else
                    {
                        // At the limit the panel shows the limit message with Cancel; a press of
                        // Save leaves only OK.
                        this.MessageText.gameObject.SetActive(true);
                        this.MessageText.GetComponent<Text>().text = "You have reached the maximum number of stored squads.";
                        this.SquadName.gameObject.SetActive(false);
                        this.CancelButton.gameObject.SetActive(true);

                        // Nothing is written in this branch; pressing Save only shows the same
                        // limit message again.
                        this.SaveButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        this.SaveButton.Find("Text").GetComponent<Text>().text = "Save";
                        this.SaveButton.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            this.MessageText.gameObject.SetActive(true);
                            this.MessageText.GetComponent<Text>().text = "You have reached the maximum number of stored squads.";
                            
                            this.SquadName.gameObject.SetActive(false);
                            this.CancelButton.gameObject.SetActive(false);
                            this.SaveButton.GetComponent<Button>().onClick.RemoveAllListeners();
                            this.SaveButton.Find("Text").GetComponent<Text>().text = "OK";
                            this.SaveButton.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                this.SaveButton.Find("Text").GetComponent<Text>().text = "Save";
                                this.close();
                            });
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides the background and its children but leaves their text, visibility and listeners as
        /// they were.
        /// </summary>
        public void close()
        {
            this.MessageBackground.gameObject.SetActive(false);
        }

        #endregion METHODS

    #endregion
}
