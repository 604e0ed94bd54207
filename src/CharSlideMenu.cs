/*
 * Builds a sliding character picker. Start creates one item per character asset in the container
 * and starts at the index of the saved character. The left and right buttons step that index with
 * wrap-around. SetItem then tweens every item so the chosen one sits at x zero, tints locked
 * characters grey and saves unlocked ones as the current character. The index, contents and tween
 * arrays are shared by all of these and are filled in Start before any button can fire.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharSlideMenu : MonoBehaviour
{
    //References
    private RectTransform[] contents;
    /// <summary>
    /// Holds one tween per item, indexed like contents, so SetItem can finish the previous slide
    /// before starting a new one.
    /// </summary>
    private Tween[] contentsTweens; //Tweens for contents movement

    public RectTransform container;
    public Text charInfoText;
    [HideInInspector] public int currentItemIdx; //Current position of the content

    //Variables
    private float containerWidth;

    public Button leftButton, rightButton;
    public GameObject characterMenuItemPrefab;

    //Private functions
    private RectTransform[] GetRectChildren(Transform trans)
    {
        var rects = new RectTransform[trans.childCount];
        for (var i = 0; i < rects.Length; i++)
        {
            rects[i] = (RectTransform) trans.GetChild(i);
        }

        return rects;
    }

    void Start()
    {
        var characters = CharacterDataManager.GetAllCharacters();

        for (int i = 0; i < characters.Length; i++)
        {
            var characterMenuItem = Instantiate(characterMenuItemPrefab, container)
                .GetComponent<CharacterMenuItem>();

            characterMenuItem.charData = characters[i];
            characterMenuItem.charPreviewImage.sprite = characterMenuItem.charData.previewSprite;

            // If no asset matches the saved id, currentItemIdx stays 0 and the first item is
            // shown.
            if ((int) characterMenuItem.charData.id == CharacterDataManager.CharacterId)
            {
                currentItemIdx = i;
            }
        }

        contents = GetRectChildren(container);
        contentsTweens = new Tween[contents.Length];

        SetItem(currentItemIdx);

        containerWidth = container.sizeDelta.x;

        //Spawn contents
        for (int i = 0; i < contents.Length; i++)
        {
            // Item i starts i container widths to the right of the first.
            SetContentX(i, containerWidth * i);
        }

        //Setup buttons function
        leftButton.onClick.AddListener(() =>
        {
            // Stepping left from 0 wraps to the last item.
            currentItemIdx--;
            if (currentItemIdx < 0)
            {
                currentItemIdx = contents.Length - 1;
            }

            SetItem(currentItemIdx);
        });

        rightButton.onClick.AddListener(() =>
        {
            // The modulo wraps right: with 4 items, index 3 becomes (3 + 1) % 4 = 0.
            currentItemIdx = (currentItemIdx + 1) % contents.Length;
            SetItem(currentItemIdx);
        });

        UpdateCurrent();
    }

    /// <summary>
    /// Uses the first item flagged isCurrent. If none is flagged, the index from Start is kept, and
    /// SetItem runs again either way.
    /// </summary>
    private void UpdateCurrent()
    {
        for (var i = 0; i < contents.Length; i++)
        {
            bool isCurrent = contents[i].GetComponent<CharacterMenuItem>().isCurrent;

            if (isCurrent)
            {
                currentItemIdx = i;
                break;
            }
        }

        SetItem(currentItemIdx);
    }

    //Sets X position of content with given index
    private void SetContentX(int i, float x)
    {
        var pos = contents[i].localPosition;
        pos.x = x;
        contents[i].localPosition = pos;
    }

    private void SetupCharInfoText(int id)
    {
        // At level 3 with an unlock level of 5, the text reads "UNLOCKED AT LEVEL: 5".
        if (LevelSystem.Level >= contents[id].GetComponent<CharacterMenuItem>().charData.unlockLevel)
            charInfoText.text = "SELECTED";
        else
            charInfoText.text = "UNLOCKED AT LEVEL: " + contents[id].GetComponent<CharacterMenuItem>().charData.unlockLevel;
    }

    private bool IsCharUnlocked(int id)
    {
        if (LevelSystem.Level >= contents[id].GetComponent<CharacterMenuItem>().charData.unlockLevel)
        {
            return true;
        }

        return false;
    }

    //Sets current shown item, moves content, modifies text
    void SetItem(int idx)
    {
        // Completing running tweens snaps items to their last targets, so quick presses start from
        // settled positions.
        for (int i = 0; i < contentsTweens.Length; i++)
        {
            if (contentsTweens[i] != null && contentsTweens[i].IsActive())
            {
                contentsTweens[i].Complete();
            }
        }

        // The width is read again each time so the spacing follows the container's current size.
        containerWidth = container.sizeDelta.x;

        for (int i = 0; i < contents.Length; i++)
        {
            // Item i goes to (i - idx) widths. With a width of 800 and idx 2, item 0 moves to
            // -1600, item 2 to 0 and item 3 to 800, each over 0.3 seconds.
            contentsTweens[i] = contents[i].DOAnchorPosX(containerWidth * (i - idx), 0.3f);
        }

        Color previewColor = contents[idx].GetComponent<CharacterMenuItem>().charPreviewImage.color;
        // Only an unlocked character is saved, which also fires the analytics in CharacterId's
        // setter. A locked one is only shown, so the saved id stays at the last unlocked choice.
        if (IsCharUnlocked(idx))
        {
            CharacterDataManager.CharacterId =
                (int) contents[idx].GetComponent<CharacterMenuItem>().charData.id;

            contents[idx].GetComponent<CharacterMenuItem>().charPreviewImage.color = previewColor;
        }
        else
        {
            contents[idx].GetComponent<CharacterMenuItem>().charPreviewImage.color = new Color(.6f, .6f, .6f);
        }

        SetupCharInfoText(idx);
    }
}
