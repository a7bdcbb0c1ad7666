/*
 * Collects a coin when a Player-layer collider touches it: adds one coin, plays sound 4, floats up
 * 2 units while fading out over 0.5 seconds, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class Coin : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.Log(gameObject.transform.parent.rotation.eulerAngles.z + "  "+transform.parent.GetSiblingIndex());
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer== LayerMask.NameToLayer("Player")){
            //关闭碰撞体
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            GameManager.instance.Coin++;
            AudioManager.PlaySound(4, false);
            transform.DOMoveY(transform.position.y+2, 0.5f).OnComplete(()=> {
                Destroy(gameObject);
            });
            //对父类和子类的颜色逐渐变透明
            GetComponent<SpriteRenderer>().DOColor(new Color(gameObject.GetComponent<SpriteRenderer>().color.r, gameObject.GetComponent<SpriteRenderer>().color.g, gameObject.GetComponent<SpriteRenderer>().color.b, 0), 0.5f);
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().DOColor(new Color(transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color.r, transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color.g, transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color.b, 0), 0.5f);

        }
    }

}
