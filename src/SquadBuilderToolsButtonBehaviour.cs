/*
 * Drives the squad builder's tools button, which toggles a small layout holding New, Save and
 * Clear actions. Start wires every button. The tools button opens or closes the layout, and a
 * triggerer object from MenuBehaviour.current closes it when pressed. New and Save hand off to the
 * message panel with modes 0 and 1, and Clear empties the current squad in place. Opening the
 * layout also closes the card menu and the player search panel when they exist.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class SquadBuilderToolsButtonBehaviour : MonoBehaviour
{
   #region VARIABLES

         

    #endregion
    #region METHODS

        #region GETTERS

        private Transform Triggerer
        {
            get
            {
                // The triggerer belongs to MenuBehaviour.current and is shown and hidden together
                // with this layout.
                return MenuBehaviour.current.Triggerer.transform;
            }
        }
        private Transform Layout
        {
           get
           {
                return this.transform.Find("Layout");
           }
        }
        private Transform NewButton
        {
            get
            {
                return this.Layout.Find("NewButton");
            }
        }
        private Transform SaveButton
        {
             get
            {
                return this.Layout.Find("SaveButton");
            }
        }
        private Transform ClearButton
        {
             get
            {
                return this.Layout.Find("ClearButton");
            }
        }
        #endregion GETTERS

        #region UNITY_METHODS

            void Start()
        {
            this.GetComponent<Button>().onClick.AddListener(() => 
            {
                // The layout's own active state serves as the toggle flag; no separate field
                // tracks it.
                if (!this.Layout.gameObject.activeSelf)
                    this.openLayout();
                else
                    this.closeLayout();
            });
            // Any press on the triggerer closes the layout.
            this.Triggerer.GetComponent<Button>().onClick.AddListener(() => this.closeLayout()) ;

            this.NewButton.GetComponent<Button>().onClick.AddListener(() => 
            {
                SquadBuilderBehaviour.current.MessageCanvas.GetComponent<SquadBuilderMessageCanvasBehaviour>().open(0);
                closeLayout();
            }) ;
            this.SaveButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                SquadBuilderBehaviour.current.MessageCanvas.GetComponent<SquadBuilderMessageCanvasBehaviour>().open(1);
                closeLayout();
            }) ;
            this.ClearButton.GetComponent<Button>().onClick.AddListener(() => 
            {
                Squad mySquad = SquadBuilderBehaviour.Squad;
                // Each slot gets a new empty card holder rather than being removed, so the squad
                // keeps all its slots.
                foreach(SquadSlot squadSlot in mySquad.SquadSlots)
                {
                    squadSlot.FUTCardInteractable = new FUTCardInteractable(null, (FUTCard)null);
                }
                // The manager is replaced with an empty name and -1 for both numeric values, and
                // chemistry is then worked out again from the now empty slots.
                mySquad.Manager = new Manager(mySquad, string.Empty, -1, -1);
                mySquad.refreshTeamChemistry();

                // The view refreshes run after the data is cleared so that they draw the empty
                // squad. Nothing is saved here, so a stored copy keeps its players until Save is
                // used.
                SquadBuilderBehaviour.current.refreshSlbs();
                SquadBuilderBehaviour.current.refreshSsbs();
                SquadBuilderBehaviour.current.refreshManager();
                SquadBuilderBehaviour.current.refreshLabel();
                this.closeLayout();
            }) ;
        }

        // Update is called once per frame
        void Update () 
        {

        }
    
        #endregion UNITY_METHODS
        
        
        #region METHODS        

        private void openLayout()
        {
            this.Triggerer.gameObject.SetActive(true);
            this.Layout.gameObject.SetActive(true);
            // Each of the other panels is closed only when its current instance exists, so the
            // tools layout also opens on screens that lack them.
            if (CardMenuBehaviour.current != null)
            {
                CardMenuBehaviour.current.close(); 
            }
            if (SearchSquadPlayerBehaviour.current != null)
            {
                SearchSquadPlayerBehaviour.current.close(); 
            }
        }
        private void closeLayout()
        {
            this.Triggerer.gameObject.SetActive(false);
            this.Layout.gameObject.SetActive(false);
        }

        #endregion METHODS
        
   #endregion
}
