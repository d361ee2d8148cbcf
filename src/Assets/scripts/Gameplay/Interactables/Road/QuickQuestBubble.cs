/*
 * Shows a hover bubble with a quest's required and reward resources, and a complete button that is
 * enabled only when the player has enough of every required resource. Start collects the row
 * slots, hides the bubble and places it on BubbleHolder. Hovering BubbleHolder shows the bubble,
 * and leaving the bubble hides it. SetQuestToShow stores the quest, draws it, and subscribes to
 * resource-count changes so the bubble redraws and rechecks. RemoveListeners drops that
 * subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuickQuestBubble : MonoBehaviour
{
    public QuestData TestData;
    public Image ExclamationImage;
    public GameObject BubbleHolder;
    public GameObject ImageHolder;
    public Image SelfImage;
    public Button CompleteButton;
    public BoxCollider2D SelfCollider;

    public GameObject NeedRow;
    public GameObject IncomeRow;

    private QuestData questToShow;

    private game.TextReplaceController _textReplaceController;

    private readonly List<Text> _incomeTexts = new List<Text>();
    private readonly List<Image> _incomeImages = new List<Image>();
    private readonly List<Text> _needTexts = new List<Text>();
    private readonly List<Image> _needImages = new List<Image>();

    private Color _defaultColor = Color.white;
    private Color _brightColor = Color.red;

    void Awake()
    {
        _textReplaceController = game.GameController.Instance.GetTextReplaceController();
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        InitTextRows();
        SetSelfActive(false);
        ExclamationImage.gameObject.SetActive(false);
        ExclamationImage.color = Color.white;
        CompleteButton.interactable = false;


        transform.position = BubbleHolder.transform.position;
        // The bubble collider is on only while it is shown, so the exit event can fire only from
        // the bubble after it has opened.
        BubbleHolder.GetComponent<game.MouseEvents>().OnMouseEnterInteraction.AddListener(delegate
        {
            SetSelfActive(true);
            SelfCollider.enabled = true;
        });

        GetComponent<game.MouseEvents>().OnMouseExitInteraction.AddListener(delegate
        {
            SetSelfActive(false);
            SelfCollider.enabled = false;
        });
    }

    /// <summary>
    /// Always redraws both rows first, so the red tint on missing items stays current even when the
    /// total check fails.
    /// </summary>
    private void CheckQuestRequirements()
    {
        SetLines();
        if (game.CLevelController.Instance.EnoughResources(questToShow.requiredResources))
        {
            CompleteButton.interactable = true;
            ExclamationImage.gameObject.SetActive(true);
            return;
        }

        CompleteButton.interactable = false;
        ExclamationImage.gameObject.SetActive(false);
    }

    private void InitTextRows()
    {
        _incomeTexts.AddRange(IncomeRow.GetComponentsInChildren<Text>());
        // The first Text found under each row is dropped. The remaining texts are indexed in step
        // with the row's images by SetLines.
        _incomeTexts.RemoveAt(0);
        _needTexts.AddRange(NeedRow.GetComponentsInChildren<Text>());
        _needTexts.RemoveAt(0);
        _incomeImages.AddRange(IncomeRow.GetComponentsInChildren<Image>());
        _needImages.AddRange(NeedRow.GetComponentsInChildren<Image>());
    }

    /// <summary>
    /// Each call adds another listener. Pair it with RemoveListeners before the bubble goes away.
    /// </summary>
    public void SetQuestToShow(QuestData newQuest)
    {
        questToShow = newQuest;
        CheckQuestRequirements();
        game.CLevelController.Instance.OnResourceCountChange.AddListener(CheckQuestRequirements);
    }

    public void RemoveListeners()
    {
        game.CLevelController.Instance.OnResourceCountChange.RemoveListener(CheckQuestRequirements);
    }

    public void SetSelfActive(bool flag)
    {
        SelfImage.enabled = flag;
        ImageHolder.SetActive(flag);
    }

    private void SetLines()
    {
        // Each row needs at least as many slots as the quest has entries, or the index runs past
        // the lists.
        var resources = questToShow.requiredResources;
        ClearLines();

        var index = 0;
        NeedRow.SetActive(resources.Count > 0);
        foreach (var res in resources)
        {
            // A required entry is tinted red when the player lacks that one resource, even if
            // others are enough.
            SetResource(_needTexts[index], _needImages[index], res,
                !game.CLevelController.Instance.EnoughResource(res.Key, res.Value));
            index++;
        }

        resources = questToShow.rewardResources;
        // The reward row stays hidden from ClearLines when there are no rewards.
        if (resources.Count == 0) return;
        index = 0;
        IncomeRow.SetActive(true);
        foreach (var res in resources)
        {
            SetResource(_incomeTexts[index], _incomeImages[index], res);
            index++;
        }
    }

    private void ClearLines()
    {
        _needImages.ForEach(i => { i.gameObject.SetActive(false); });
        _needTexts.ForEach(t =>
        {
            t.gameObject.SetActive(false);
            // The text's parent is hidden too. SetResource turns back on only the image's parent.
            t.transform.parent.gameObject.SetActive(false);
        });
        _incomeImages.ForEach(i => { i.gameObject.SetActive(false); });
        _incomeTexts.ForEach(t =>
        {
            t.gameObject.SetActive(false);
            t.transform.parent.gameObject.SetActive(false);
        });
        NeedRow.SetActive(false);
        IncomeRow.SetActive(false);
    }

    private void SetResource(Text text, Image image, KeyValuePair<Sprite, int> res, bool redText = false)
    {
        // Only a positive count is printed, for example 3 shows "3". Zero or less hides the number
        // but still shows the icon.
        if (res.Value > 0)
        {
            text.gameObject.SetActive(true);
            text.text = res.Value.ToString();
            text.color = redText ? _brightColor : _defaultColor;
        }
        else
        {
            text.gameObject.SetActive(false);
        }

        image.transform.parent.gameObject.SetActive(true);
        image.gameObject.SetActive(true);
        image.sprite = res.Key;
    }
}
