/// <summary>
/// Shows a modal confirmation for another player, filled with their nickname, avatar and crown,
/// which runs a caller-supplied operation when confirmed. Callers store the inputs in static fields
/// through ShowWithParameters and, optionally, SetButtonsText. OnShow copies them into the widgets
/// each time the layer appears. ConfirmAddFriend swaps the buttons for a progress bar and hands
/// operationAction a callback that takes result text, which is shown for two seconds before
/// CloseDialog runs. An operationId counter makes callbacks from a closed or superseded operation
/// do nothing, and actionAfterOperation runs after every close animation.
/// </summary>
public class AddFriendDialogLayer : BaseLayer
{
    public static AddFriendDialogLayer instance;

    public DialogComponent contentScript;

    public UnityEngine.GameObject mainContentObject;
    public UnityEngine.UI.Text playerNameText;
    public UnityEngine.UI.Text operationResultText;

    public UnityEngine.GameObject cancelButton;
    public UnityEngine.GameObject addButton;

    public QuadProcessBar processBar;
    public AvatarComponent avatarComponent;
    public CrownComponent crownComponent;

    public UnityEngine.UI.Text questionLabelText;
    public UnityEngine.UI.Text yesButtonText;
    public UnityEngine.UI.Text noButtonText;

    /// <summary>
    /// True from ConfirmAddFriend until its result arrives. OnBackPressed is ignored meanwhile, but
    /// OnBackActionApply still closes the dialog.
    /// </summary>
    private bool isOperationInpogress = false;

    private TimerUnit closeTimer;

    /// <summary>
    /// Incremented by each ConfirmAddFriend and each CloseDialog. A result callback acts only if
    /// the value it captured is still current.
    /// </summary>
    private int operationId = 0;

    /// <summary>
    /// Static so callers can set them before the layer exists. They persist between shows until
    /// overwritten.
    /// </summary>
    private static int titleId;
    private static AvatarData avatarData;
    private static string nickname;
    private static System.Action<System.Action<string>> operationAction;
    private static System.Action actionAfterOperation;
    private static string questionText = string.Empty;
    private static string yesText = string.Empty;
    private static string noText = string.Empty;

    protected override void Init() {
        depth_level = 30;
        instance = this;
    }

    public static void ShowWithParameters(int _titleId, AvatarData _avatarData, string _nickname,
        System.Action<System.Action<string>> _operationAction, System.Action _newAction) {
        titleId = _titleId;
        avatarData = _avatarData;
        nickname = _nickname;
        operationAction = _operationAction;
        actionAfterOperation = _newAction;

        // Parameters are stored before Show because OnShow reads them.
        Show<AddFriendDialogLayer>();
    }

    public static void SetButtonsText(string _question, string _yesText, string _noText) {
        questionText = _question;
        yesText = _yesText;
        noText = _noText;
        // When the dialog already exists, the labels change at once; otherwise OnShow applies the
        // stored strings.
        if (instance != null) {
            instance.questionLabelText.text = questionText;
            instance.yesButtonText.text = yesText;
            instance.noButtonText.text = noText;
        }
    }

    public void OnBackPressed() {
        if(!isOperationInpogress) {
            CloseDialog();
        }
    }

    public override bool OnBackActionApply() {
        CloseDialog();
        return true;
    }

    public void CloseDialog() {
        CheckCloseTimer();
        // Invalidates any result still pending, so it can neither reopen the result view nor start
        // a second close.
        operationId++;
        contentScript.HideContent(delegate {
            actionAfterOperation?.Invoke();
            Hide();
        });
    }

    public void ConfirmAddFriend() {
        isOperationInpogress = true;
        cancelButton.SetActive(false);
        addButton.SetActive(false);
        processBar.gameObject.SetActive(true);
        processBar.StartAnimation();
        // Example: operationId 3 becomes 4 and is captured; if the dialog closes first,
        // operationId becomes 5 and the late callback returns early.
        int currentOperationId = ++operationId;
        // operationAction must call this delegate with the result text. Until it does, the
        // progress bar stays and OnBackPressed is ignored.
        operationAction(delegate (string resultText) {
            if (currentOperationId != operationId) {
                return;
            }
            isOperationInpogress = false;
            mainContentObject.SetActive(false);
            operationResultText.text = resultText;
            operationResultText.gameObject.SetActive(true);
            // If the user closes first, CloseDialog stops this timer through CheckCloseTimer.
            closeTimer = Timer.Add(2f, delegate {
                CloseDialog();
                closeTimer = null;
            });
        });
    }

    /// <summary>
    /// Resets every widget to its pre-confirmation state, since a previous show may have left the
    /// result view visible.
    /// </summary>
    protected override void OnShow() {
        isOperationInpogress = false;
        mainContentObject.SetActive(true);
        cancelButton.SetActive(true);
        addButton.SetActive(true);
        processBar.gameObject.SetActive(false);
        operationResultText.gameObject.SetActive(false);
        playerNameText.text = nickname;
        avatarComponent.titleId = titleId;
        avatarComponent.avatarData = avatarData;
        avatarComponent.isNeedUseMonsterShields = false;
        avatarComponent.isLeftSide = false;
        avatarComponent.UpdateImages();
        crownComponent.titleId = titleId;
        crownComponent.UpdateImages();
        contentScript.ShowContent(null);
        questionLabelText.text = questionText;
        yesButtonText.text = yesText;
        noButtonText.text = noText;
        OnResize();
    }

    protected override void OnResize() {
        playerNameText.fontSize = DynamicFont.GetFontSizeByAspect(50f, 55f);
        questionLabelText.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
        noButtonText.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        yesButtonText.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        operationResultText.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
    }

    public void CheckCloseTimer() {
        if (closeTimer != null) {
            Timer.Stop(ref closeTimer);
        }
    }

    public static void SetZPosition(float z) {
        if (instance != null) {
            UnityEngine.RectTransform rt = instance.GetComponent<UnityEngine.RectTransform>();
            rt.anchoredPosition3D = new UnityEngine.Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, z);
        }
    }

	private void Awake()
	{
		HandleBackAction();
	}
}
