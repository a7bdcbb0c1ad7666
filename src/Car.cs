/*
 * Drives one skin entry in the shop, using its position among its siblings as the skin id and the
 * presence of the PlayerPrefs key "Skin" plus that id as ownership. On enable it loads the sprite,
 * applies the lock material to unowned skins and sets the buy, price and use controls. Buy and Use
 * change the saved current skin, then refresh this entry and the shop's in-use marker.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Car : MonoBehaviour
{
    public Material unlockMaterial;
    public Image skin;
    //上面的材质是解锁时材质，下面的按钮是用与购买和使用
    public Button buy;
    public Button use;
    public GameObject root;
    public GameObject price;
    void Awake()
    {
        // The first child must carry the Image that shows the skin sprite.
        skin = gameObject.transform.GetChild(0).GetComponent<Image>();
    }
    private void OnEnable()
    {
        skin.sprite = SpriteManager.instance.LoadSprite(transform.GetSiblingIndex());
        CheckMaterial();
        CheckSkin();
    }
    //检查皮肤状态
    public void CheckSkin()
    {
        //（未解锁的皮肤无序列号）通过Key去匹配，
        if (PlayerPrefs.HasKey("Skin" + transform.GetSiblingIndex()))
        {
            //检查是否拥有，拥有就不需要购买
            //解锁时，使用按钮可见，购买按钮关闭
            buy.gameObject.SetActive(false);
            price.SetActive(false);
            //检查是否正在使用
            if (GameManager.instance.CurrentSkin == transform.GetSiblingIndex())
            {
                use.gameObject.SetActive(false);
            }
            else
            {
                use.gameObject.SetActive(true);
            }
        }
        else
        {
            //购买按钮可见
            buy.gameObject.SetActive(true);
        }
    }
    //检查是否解锁（皮肤状态）：变材质之后买过的材质不会再变
    public void CheckMaterial()
    {
        //如果已经获得当前皮肤，图片恢复原本样式，不再使用unlockMaterial材质
        if (PlayerPrefs.HasKey("Skin" +transform.GetSiblingIndex()))
        {
            
            skin.material = null;
        }
        //若没有获得当前皮肤，图片变黑（材质为灰色材质）
        else
        {
            skin.material = unlockMaterial;
        }
    }
    public void Use()
    {
        AudioManager.PlaySound(7, false);
        // Reactivates the second child of the entry for the skin in use before the switch. This
        // must run before CurrentSkin changes, because afterwards the same index would point at
        // this entry.
        transform.parent.GetChild(GameManager.instance.CurrentSkin).GetChild(1).gameObject.SetActive(true);
        GameManager.instance.CurrentSkin = transform.GetSiblingIndex();
        CheckSkin();
        root.GetComponent<ShopScene>().CheckUsingSkin();
    }
    //购买皮肤
    public void Buy()
    {
        Debug.Log(transform.GetSiblingIndex());
        //如果金币够：金币减少100，播放购买音效
        if (GameManager.instance.Coin >= 100)
        {

            AudioManager.PlaySound(5, false);
            transform.parent.GetChild(GameManager.instance.CurrentSkin).GetChild(1).gameObject.SetActive(true);
            PlayerPrefs.SetInt("Skin" + transform.GetSiblingIndex(), 1);
            GameManager.instance.CurrentSkin = transform.GetSiblingIndex();
            CheckSkin();
            CheckMaterial();
            //切换之后更改使用中皮肤框框的显示
            root.GetComponent<ShopScene>().CheckUsingSkin();
            GameManager.instance.Coin -=100;
            
        }//如果不够提示购买
        else
        {
            AudioManager.PlaySound(8, false);
            GameManager.instance.ShowTip("您的金币不够～");

            // Kills any running tween on the ad button before attaching the animator controller
            // for the breathing effect, which the callback removes again.
            ShopScene.instance.adBtn.transform.DOKill();
            ShopScene.instance.adBtn.GetComponent<Animator>().runtimeAnimatorController = ShopScene.instance.ani;
            GameManager.instance.BreathAni(ShopScene.instance.adBtn, 1.05f, 0.95f, 1, () =>
            {
                ShopScene.instance.adBtn.GetComponent<Animator>().runtimeAnimatorController = null;
            });
        }
    }
}
