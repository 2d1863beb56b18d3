/*
 * Drives a bar of five filter buttons (role, card type, league, club, nation) that opens a
 * scrollable picker panel and narrows a card search. Clicking an unset filter builds picker
 * elements from shared collections into a vertical or grid layout after openLayouts prepares the
 * panel. Clicking a set filter, or the button whose picker is already open, clears that filter and
 * calls refreshCardDisplayer. closeAndRefreshLayouts is the one teardown path: it hides the panel,
 * destroys the built elements and repaints every button from the current filter values, so the
 * lemon tint stays only on the open picker's button. In the MyCards scene, opening and closing
 * also hide and restore that screen's content, and a refresh pushes the new search result to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ParametricSearcherAsBarBehaviour : ParametricSearcherBehaviour
{
    /// <summary>
    /// Every child lookup below runs Transform.Find by name on each access, so it returns null if
    /// the prefab lacks a child with that exact name.
    /// </summary>
    public Transform Background
    {
        get
        {
            return transform.Find("Background");
        }
    }

    public Transform Bar
    {
        get
        {
            return transform.Find("Bar");
        }
    }

    public Transform RoleButton
    {
        get
        {
            return Bar.Find("RoleButton");
        }
    }

    public Transform CardButton
    {
        get
        {
            return Bar.Find("CardButton");
        }
    }

    public Transform LeagueButton
    {
        get
        {
            return Bar.Find("LeagueButton");
        }
    }

    public Transform ClubButton
    {
        get
        {
            return Bar.Find("ClubButton");
        }
    }

    public Transform NationButton
    {
        get
        {
            return Bar.Find("NationButton");
        }
    }

    public Transform ScrollRect
    {
        get
        {
            return transform.Find("ScrollRect");
        }
    }

    public Transform GridLayout
    {
        get
        {
            return ScrollRect.Find("GridLayout");
        }
    }

    public Transform VerticalLayout
    {
        get
        {
            return ScrollRect.Find("VerticalLayout");
        }
    }

    private void Start()
    {
        // Empty-state icons indexed in bar order: 0 role, 1 card, 2 league, 3 club, 4 nation.
        // closeAndRefreshLayouts puts these back whenever the matching filter is null.
        buttonsSprites = new Sprite[]
        {
            Resources.Load<Sprite>("Sprites/MenuButtonImages/SquadBuilderIcon"),
            Resources.Load<Sprite>("Sprites/EmptyCard"),
            Resources.Load<Sprite>("Sprites/EmptyLeague"),
            Resources.Load<Sprite>("Sprites/EmptyClub"),
            Resources.Load<Sprite>("Sprites/EmptyNationalityRect")
        };

        // All five listeners follow the same rule. If the filter is set, it is cleared and the
        // search rerun. If it is unset and the panel is closed, or another button holds the lemon
        // tint, this picker opens. If this button's own picker is already open, the filter is set
        // to null again and refreshCardDisplayer runs, which just closes the panel.
        RoleButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            if (ParametricSearcher.RolesDictionaryKey == null)
            {
                if (!Background.gameObject.activeSelf || RoleButton.GetComponent<Image>().color != lemon)
                {
                    if (Background.gameObject.activeSelf)
                    {
                        // Another picker is open, so its elements are destroyed and the button
                        // colours reset before this one is built; openLayouts itself never clears
                        // the layouts.
                        closeAndRefreshLayouts();
                    }
                    openLayouts(0);

                    foreach(KeyValuePair<string, List<Role>> roleList in global::ParametricSearcher.rolesLists)
                    {
                        // One vertical element per key of the shared roles dictionary. build
                        // receives this bar, the Role parameter kind and the key.
                        Transform parameterSearchBarVerticalElement = Instantiate(Resources.Load<GameObject>("Prefabs/ParametricSearcher/AsBar/ParameterSearchBarVerticalElement")).transform;
                        parameterSearchBarVerticalElement.SetParent(VerticalLayout);
                        // SetParent keeps the world transform by default, so local scale and
                        // position are forced back to identity under the layout.
                        parameterSearchBarVerticalElement.localScale = new Vector3(1, 1, 1);
                        parameterSearchBarVerticalElement.localPosition = new Vector3(0, 0, 0);
                        parameterSearchBarVerticalElement.GetComponent<ParametricSearcherElementBehaviour>().build(this, ParametricSearcherElementBehaviour.Parameters.Role, roleList.Key);
                    }
                }
                else
                {
                    ParametricSearcher.RolesDictionaryKey = null;
                    refreshCardDisplayer();
                }
            }
            else
            {
                ParametricSearcher.RolesDictionaryKey = null;
                refreshCardDisplayer();
            }
        });

        CardButton.GetComponent <Button>().onClick.AddListener(delegate
        {
            if (ParametricSearcher.CardsDictionaryKey == null)
            {
                if (!Background.gameObject.activeSelf || CardButton.GetComponent<Image>().color != lemon)
                {
                    if (Background.gameObject.activeSelf)
                    {
                        closeAndRefreshLayouts();
                    }
                    openLayouts(1);

                    // Card types come from the shared cardsLists dictionary and go into the grid,
                    // one element per key.
                    foreach (KeyValuePair<string, List<Card>> cardsList in global::ParametricSearcher.cardsLists)
                    {
                        Transform parameterSearchBarGridElement = Instantiate(Resources.Load<GameObject>("Prefabs/ParametricSearcher/AsBar/ParameterSearchBarGridElement")).transform;
                        parameterSearchBarGridElement.SetParent(GridLayout);
                        parameterSearchBarGridElement.localScale = new Vector3(1, 1, 1);
                        parameterSearchBarGridElement.localPosition = new Vector3(0, 0, 0);
                        parameterSearchBarGridElement.GetComponent<ParametricSearcherElementBehaviour>().build(this, ParametricSearcherElementBehaviour.Parameters.Card, cardsList.Key);
                    }
                }
                else
                {
                    ParametricSearcher.CardsDictionaryKey = null;
                    refreshCardDisplayer();
                }
            }
            else
            {
                ParametricSearcher.CardsDictionaryKey = null;
                refreshCardDisplayer();
            }
        });

        LeagueButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            if (ParametricSearcher.League == null)
            {
                if (!Background.gameObject.activeSelf || LeagueButton.GetComponent<Image>().color != lemon)
                {
                    if (Background.gameObject.activeSelf)
                    {
                        closeAndRefreshLayouts();
                    }
                    openLayouts(2);

                    // Regular leagues first, identified by league.Id.
                    foreach (League league in Initializer.leaguesCollection.list)
                    {
                        Transform parameterSearchBarGridElement = Instantiate(Resources.Load<GameObject>("Prefabs/ParametricSearcher/AsBar/ParameterSearchBarGridElement")).transform;
                        parameterSearchBarGridElement.SetParent(GridLayout);
                        parameterSearchBarGridElement.localScale = new Vector3(1, 1, 1);
                        parameterSearchBarGridElement.localPosition = new Vector3(0, 0, 0);
                        parameterSearchBarGridElement.GetComponent<ParametricSearcherElementBehaviour>().build(this, ParametricSearcherElementBehaviour.Parameters.League, league.Id);
                    }

                    // Leagues in wcLeaguesCollection are appended only when that collection
                    // exists, and the league with id 2118 is left out.
                    if(Initializer.savedLists.wcLeaguesCollection != null)
                    {
                        foreach(League league in Initializer.savedLists.wcLeaguesCollection.list)
                        {
                            if(league.id != 2118)
                            {
                                Transform parameterSearchBarGridElement = Instantiate(Resources.Load<GameObject>("Prefabs/ParametricSearcher/AsBar/ParameterSearchBarGridElement")).transform;
                                parameterSearchBarGridElement.SetParent(GridLayout);
                                parameterSearchBarGridElement.localScale = new Vector3(1, 1, 1);
                                parameterSearchBarGridElement.localPosition = new Vector3(0, 0, 0);
                                parameterSearchBarGridElement.GetComponent<ParametricSearcherElementBehaviour>().build(this, ParametricSearcherElementBehaviour.Parameters.League, league.Id);
                            }
                        }
                    }
                }
                else
                {
                    ParametricSearcher.League = null;
                    refreshCardDisplayer();
                }
            }
            else
            {
                ParametricSearcher.League = null;
                refreshCardDisplayer();
            }
        });

        ClubButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            if (ParametricSearcher.Club == null)
            {
                if (!Background.gameObject.activeSelf || ClubButton.GetComponent<Image>().color != lemon)
                {
                    if (Background.gameObject.activeSelf)
                    {
                        closeAndRefreshLayouts();
                    }
                    openLayouts(3);

                    // Reached only with a league chosen, because the club button is
                    // non-interactable while League is null; the grid lists that league's clubs.
                    foreach (Club club in ParametricSearcher.League.getClubs())
                    {
                        Transform parameterSearchBarGridElement = Instantiate(Resources.Load<GameObject>("Prefabs/ParametricSearcher/AsBar/ParameterSearchBarGridElement")).transform;
                        parameterSearchBarGridElement.SetParent(GridLayout);
                        parameterSearchBarGridElement.localScale = new Vector3(1, 1, 1);
                        parameterSearchBarGridElement.localPosition = new Vector3(0, 0, 0);
                        parameterSearchBarGridElement.GetComponent<ParametricSearcherElementBehaviour>().build(this, ParametricSearcherElementBehaviour.Parameters.Club, club.Id);
                    }
                }
                else
                {
                    ParametricSearcher.Club = null;
                    refreshCardDisplayer();
                }
            }
            else
            {
                ParametricSearcher.Club = null;
                refreshCardDisplayer();
            }
        });

        NationButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            if (ParametricSearcher.Nation == null)
            {
                if (!Background.gameObject.activeSelf || NationButton.GetComponent<Image>().color != lemon)
                {
                    if (Background.gameObject.activeSelf)
                    {
                        closeAndRefreshLayouts();
                    }
                    openLayouts(4);

                    foreach (Nation nation in Initializer.nationsCollection.list)
                    {
                        Transform parameterSearchBarGridElement = Instantiate(Resources.Load<GameObject>("Prefabs/ParametricSearcher/AsBar/ParameterSearchBarGridElement")).transform;
                        parameterSearchBarGridElement.SetParent(GridLayout);
                        parameterSearchBarGridElement.localScale = new Vector3(1, 1, 1);
                        parameterSearchBarGridElement.localPosition = new Vector3(0, 0, 0);
                        parameterSearchBarGridElement.GetComponent<ParametricSearcherElementBehaviour>().build(this, ParametricSearcherElementBehaviour.Parameters.Nation, nation.Id);
                    }
                }
                else
                {
                    ParametricSearcher.Nation = null;
                    refreshCardDisplayer();
                }
            }
            else
            {
                ParametricSearcher.Nation = null;
                refreshCardDisplayer();
            }
        });

        // With no league chosen at start the club picker cannot be opened; closeAndRefreshLayouts
        // keeps this in step afterwards.
        if(ParametricSearcher.League == null)
        {
            ClubButton.GetComponent<Button>().interactable = false;
        }
    }
    private void Update()
    {
        // Escape only closes the open panel: filters stay as they are and no new search is run.
        if (Input.GetKeyDown(KeyCode.Escape) && Background.gameObject.activeSelf)
        {
            closeAndRefreshLayouts();
        }
    }
    /// <summary>
    /// buttonClicked follows bar order, 0 role through 4 nation. The method hides the menu back
    /// button and, in MyCards, the list, buttons and preview. It then shows the panel, points the
    /// ScrollRect at the layout that will hold the elements and tints the clicked button lemon,
    /// which the listeners check to tell whether their own picker is open.
    /// </summary>
    public void openLayouts(int buttonClicked)
    {
        MenuBehaviour.setBackButtonActive(false);
        switch (SceneManager.GetActiveScene().name)
        {
            case "MyCards":
                MyCardsBehaviour.current.CardsListRect.gameObject.SetActive(false);
                MyCardsBehaviour.current.ButtonsLayout.gameObject.SetActive(false);
                MyCardsBehaviour.current.CardPreview.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        
            
        Background.gameObject.SetActive(true);
        switch (buttonClicked)
        {
            case 0:
                // Roles use the vertical list and the other four use the grid. ScrollRect.content
                // must be the active layout, or scrolling would move the hidden one.
                GridLayout.gameObject.SetActive(false);
                ScrollRect.GetComponent<ScrollRect>().content = VerticalLayout.GetComponent<RectTransform>();
                VerticalLayout.gameObject.SetActive(true);
                break;
            case 1:
            case 2:
            case 3:
            case 4:
                VerticalLayout.gameObject.SetActive(false);
                ScrollRect.GetComponent<ScrollRect>().content = GridLayout.GetComponent<RectTransform>();
                GridLayout.gameObject.SetActive(true);
                break;
        }
        switch (buttonClicked)
        {
            case 0:
                // Only the role button also recolours its icon and text, to contrast with the
                // lemon fill.
                RoleButton.GetComponent<Image>().color = lemon;
                RoleButton.Find("Image").GetComponent<Image>().color = darkBlue;
                RoleButton.Find("Text").GetComponent<Text>().color = darkBlue;
                break;
            case 1:
                CardButton.GetComponent<Image>().color = lemon;
                break;
            case 2:
                LeagueButton.GetComponent<Image>().color = lemon;
                break;
            case 3:
                ClubButton.GetComponent<Image>().color = lemon;
                break;
            case 4:
                NationButton.GetComponent<Image>().color = lemon;
                break;
        }
    }
    /// <summary>
    /// Reverses openLayouts and repaints all five buttons from the current filter values. An unset
    /// filter shows a dark blue button with its empty icon; a set filter shows a white button with
    /// its chosen sprite or text. Because every button is repainted, no lemon tint survives a
    /// close.
    /// </summary>
    public void closeAndRefreshLayouts()
    {
        MenuBehaviour.setBackButtonActive(true);
        switch (SceneManager.GetActiveScene().name)
        {
            case "MyCards":
                // CardPreview, hidden by openLayouts, is not re-shown here.
                MyCardsBehaviour.current.CardsListRect.gameObject.SetActive(true);
                MyCardsBehaviour.current.ButtonsLayout.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        Background.gameObject.SetActive(false);
        
        // Removes the elements built by the listeners, so the next open starts from empty layouts.
        foreach (Transform child in GridLayout)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in VerticalLayout)
        {
            Destroy(child.gameObject);
        }

        // Resets the layouts' scroll offset so the next picker opens at its start.
        GridLayout.localPosition = new Vector3(0, 0, 0);
        VerticalLayout.localPosition = new Vector3(0, 0, 0);

        // With no role set, the icon is shown and the text hidden. With a role key set, only the
        // text shows, upper-cased: key "abc" displays "ABC".
        if (ParametricSearcher.RolesDictionaryKey == null)
        {
            RoleButton.GetComponent<Image>().color = darkBlue;
            RoleButton.Find("Image").gameObject.SetActive(true);
            RoleButton.Find("Image").GetComponent<Image>().color = white;
            RoleButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[0];
            RoleButton.Find("Text").gameObject.SetActive(false);
            RoleButton.Find("Text").GetComponent<Text>().color = white;
        }
        else
        {
            RoleButton.GetComponent<Image>().color = white;
            RoleButton.Find("Image").gameObject.SetActive(false);
            RoleButton.Find("Image").GetComponent<Image>().color = darkBlue;
            RoleButton.Find("Text").gameObject.SetActive(true);
            RoleButton.Find("Text").GetComponent<Text>().color = darkBlue;
            RoleButton.Find("Text").GetComponent<Text>().text = ParametricSearcher.RolesDictionaryKey.ToUpper();
        }

        if (ParametricSearcher.CardsDictionaryKey == null)
        {
            CardButton.GetComponent<Image>().color = darkBlue;
            CardButton.Find("Image").GetComponent<Image>().color = white;
            CardButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[1];
        }
        else
        {
            CardButton.GetComponent<Image>().color = white;
            CardButton.Find("Image").GetComponent<Image>().color = white;
            // A card type whose list holds exactly one card shows that card's own mini sprite,
            // whatever the key. Otherwise the key picks a tier sprite: "GOLD" with three cards
            // gives MiniGoldSprite, and any key other than BRONZE, SILVER or GOLD gives
            // MiniSpecialSprite.
            if (global::ParametricSearcher.cardsLists[ParametricSearcher.CardsDictionaryKey].Count == 1)
            {
                CardButton.Find("Image").GetComponent<Image>().sprite = global::ParametricSearcher.cardsLists[ParametricSearcher.CardsDictionaryKey][0].SpriteMini;
            }
            else if (ParametricSearcher.CardsDictionaryKey == "BRONZE")
            {
                CardButton.Find("Image").GetComponent<Image>().sprite = Card.MiniBronzeSprite;
            }
            else if (ParametricSearcher.CardsDictionaryKey == "SILVER")
            {
                CardButton.Find("Image").GetComponent<Image>().sprite = Card.MiniSilverSprite;
            }
            else if (ParametricSearcher.CardsDictionaryKey == "GOLD")
            {
                CardButton.Find("Image").GetComponent<Image>().sprite = Card.MiniGoldSprite;
            }
            else
            {
                CardButton.Find("Image").GetComponent<Image>().sprite = Card.MiniSpecialSprite;
            }
        }

        if (ParametricSearcher.League == null)
        {
            LeagueButton.GetComponent<Image>().color = darkBlue;
            LeagueButton.Find("Image").GetComponent<Image>().color = white;
            LeagueButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[2];
            // Clearing the league also clears the club and disables its button, because clubs are
            // listed only from the chosen league.
            ParametricSearcher.Club = null;
            ClubButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            LeagueButton.GetComponent<Image>().color = white;
            LeagueButton.Find("Image").GetComponent<Image>().color = white;
            LeagueButton.Find("Image").GetComponent<Image>().sprite = ParametricSearcher.League.Sprite;
            // The club button is re-enabled only for a league outside wcLeaguesCollection, or when
            // that collection is absent. Otherwise its interactable state is left as it was.
            if (Initializer.savedLists.wcLeaguesCollection == null || !Initializer.savedLists.wcLeaguesCollection.list.Contains(ParametricSearcher.League))
            {
                ClubButton.GetComponent<Button>().interactable = true;
            }
        }


        // Checked after the league block, so a club cleared there already shows the empty club
        // icon.
        if (ParametricSearcher.Club == null)
        {
            ClubButton.GetComponent<Image>().color = darkBlue;
            ClubButton.Find("Image").GetComponent<Image>().color = white;
            ClubButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[3];
        }
        else
        {
            ClubButton.GetComponent<Image>().color = white;
            ClubButton.Find("Image").GetComponent<Image>().color = white;
            ClubButton.Find("Image").GetComponent<Image>().sprite = ParametricSearcher.Club.Sprite;
        }

        if (ParametricSearcher.Nation == null)
        {
            NationButton.GetComponent<Image>().color = darkBlue;
            NationButton.Find("Image").GetComponent<Image>().color = white;
            NationButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[4];
        }
        else
        {
            NationButton.GetComponent<Image>().color = white;
            NationButton.Find("Image").GetComponent<Image>().color = white;
            NationButton.Find("Image").GetComponent<Image>().sprite = ParametricSearcher.Nation.Sprite;
        }
    }

    /// <summary>
    /// Closes the panel and repaints the buttons, then, in MyCards only, replaces the shown id tags
    /// with the result of parametricSearcher.search() for the current filters. In other scenes only
    /// the close takes place.
    /// </summary>
    public void refreshCardDisplayer()
    {
        closeAndRefreshLayouts();
        switch (SceneManager.GetActiveScene().name)
        {
            case "MyCards":
                MyCardsBehaviour.current.IdTagsCollectionToShow = parametricSearcher.search();
                break;
            default:
                break;
        }
    }
}
