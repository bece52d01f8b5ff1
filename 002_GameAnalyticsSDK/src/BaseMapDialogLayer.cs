/// <summary>
/// Base for map dialogs at depth 30: subclasses override the two empty hooks, and CloseDialog hides
/// the layer once the content's hide animation ends.
/// </summary>
public class BaseMapDialogLayer : BaseLayer
{
    public DialogComponent contentScript;

    protected MapCatalog.MapPoint currentPoint;
    protected BaseMapDialog.DialogState dialogState;

    protected override void Init()
    {
        depth_level = 30;
    }

    public virtual void SetContentValues()
    {
    }

    public virtual void SetContentVisibleState()
    {
    }

    public void CloseDialog()
    {
        contentScript.HideContent(delegate {
            Hide();
        });
    }
}
