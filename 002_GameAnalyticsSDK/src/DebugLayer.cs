/*
 * Debug panel layer, drawn at depth 100, whose handlers switch tabs, log out and quit, start a
 * shop purchase from an integer id, or publish a test post.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugLayer : BaseLayer {

    public Button[] tab_buttons;
    public RectTransform[] tab_panels;

    protected override void Init()
    {        
        depth_level = 100;
    }

    public void OnClose()
    {
        Hide();
    }

    public void OnSwitchTab(int tab_id)
    {
        // Buttons and panels are paired by index, so tab_panels needs at least as many entries as
        // tab_buttons.
        for (int i = 0; i < tab_buttons.Length; i++)
        {
            tab_buttons[i].image.color = (i == tab_id)
                ? Color.white
                : new Color(0.8f, 0.8f, 0.8f, 0.1f);
            tab_panels[i].gameObject.SetActive(i == tab_id);
        }
    }

    public void OnQuit()
    {
        ConnectionManager.Logout((string response) =>
        {
            Application.Quit();
        });        
        Application.Quit();
    }

    public void OnPurchaseProduct(int purchase_id)
    {
        // The integer is cast directly to a GamePurchases value.
        PurchaseHelper.GamePurchases pid = (PurchaseHelper.GamePurchases)purchase_id;
        PurchaseHelper.ShopMakePurchase(pid);
    }

    public void OnPublishAchieve(string pub_id)
    {
        PostDialog.MakePost(pub_id, "FB debug publish " + pub_id, null);
    }
}
