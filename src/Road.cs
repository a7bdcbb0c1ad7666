/*
 * Sets up a road piece each time it is enabled: colours it from the GameScene palette, places a
 * coin at random and, on straight pieces at higher scores, a hole. Coin and hole are only switched
 * on here. Their chances are drawn from Random.Range(1, 101), which returns 1 to 100 because the
 * int overload excludes its upper bound.
 */
using UnityEngine;

public class Road : MonoBehaviour {
    //道路组成    物体：道路Sprite:Road
    //---障碍物
    //---落水口
    public GameObject revivePoint;
    //公路上的金币
    public GameObject coinPoint;
    /*公路类型*/
    public RoadType type;
    /*公路上的起始点，结束点*/
    public GameObject startPoint, endPoint;
    /*统计次数*/
    public int passTime = 0;
    /*修改公路颜色*/
    public SpriteRenderer roadRenderer;
    /*修改掩盖颜色*/
    public SpriteRenderer mask;
    /*道路的半个宽度，用于目标带方块旋转角度*/
    public float halfSize;
    /*修改洞的颜色*/
    public GameObject hole;

    void OnEnable()
    {
        roadRenderer.color = GameScene.instance.road;
        if (type == RoadType.Straight)
        {
            //修改管道的颜色=道路的背景颜色
            hole.GetComponent<SpriteRenderer>().color = GameScene.instance.bg;
            // Divides by the road's y scale to undo its stretch; for example, a road scaled 4 on y
            // gives the hole a local y scale of 0.5.
            hole.transform.localScale = new Vector3(2, 2/transform.localScale.y, 1);
        }
        if (type == RoadType.Cross)
        {
            //修改灰色面板的颜色,数字是透明度
            mask.color = new Color(GameScene.instance.road.r, GameScene.instance.road.g, GameScene.instance.road.b, 154f/255);
        }
        //弯道金币
        if(type != RoadType.Straight)
        {
            int i = Random.Range(1, 101);
            // A roll of 1 to 10 out of 1 to 100 gives a 10 percent coin chance.
            if (i <= 10)
            {
                coinPoint.SetActive(true);
                if (type == RoadType.BigCurve)
                {
                    // BigCurve turns the coin marker 180 degrees past the parent's angle, and
                    // SmallCurve matches it; other curved types keep the marker's rotation.
                    coinPoint.transform.rotation = Quaternion.Euler(0, 0, transform.parent.eulerAngles.z + 180);
                }
                else if (type == RoadType.SmallCurve)
                {
                    coinPoint.transform.rotation = Quaternion.Euler(0, 0, transform.parent.eulerAngles.z);
                }

                Debug.Log(transform.rotation.eulerAngles);
            }

        }else if(type== RoadType.Straight)//直道金币
        {
            int i = Random.Range(1, 101);
            if (i <= 10)
            {
                coinPoint.SetActive(true);
                //修改金币的目标点大小
                //当道路水平
                if(((int)transform.rotation.eulerAngles.z )== 0)
                {
                    // The road's y scale divides the y axis when horizontal and the x axis when
                    // vertical, cancelling the stretch along the road's length.
                    coinPoint.transform.localScale = new Vector3(0.6f, 0.74f / gameObject.transform.localScale.y, 1);
                }
                //当道路垂直
                else
                {
                    coinPoint.transform.localScale = new Vector3(0.6f / gameObject.transform.localScale.y, 0.74f, 1);
                    coinPoint.transform.rotation = transform.parent.rotation;
                }
            }
        }
        //HoleSquare，只有直道上可能出现
        if(type== RoadType.Straight)
        {
            // The hole chance climbs 10 points per 200 score: 20 percent from 600, 50 percent at
            // 1250, and 80 percent from 1800; below 600 no hole is placed.
            if((GameManager.instance.CurrentScore >= 600) && (GameManager.instance.CurrentScore < 800))
            {
                
                Debug.Log("-----");
                int i = Random.Range(1, 101);
                if (i <= 20)
                {
                    hole.SetActive(true);
                }
            }
            else if (GameManager.instance.CurrentScore >= 800 && GameManager.instance.CurrentScore < 1000)
            {
                Debug.Log("-----");
                int i = Random.Range(1, 101);
                if (i <= 30)
                {
                    hole.SetActive(true);
                }
            }
            else if (GameManager.instance.CurrentScore >= 1000 && GameManager.instance.CurrentScore < 1200)
            {
                Debug.Log("-----");
                int i = Random.Range(1, 101);
                if (i <= 40)
                {
                    hole.SetActive(true);
                }
            }
            else if (GameManager.instance.CurrentScore >= 1200 && GameManager.instance.CurrentScore < 1400)
            {
                Debug.Log("-----");
                int i = Random.Range(1, 101);
                if (i <= 50)
                {
                    hole.SetActive(true);
                }
            }
            else if (GameManager.instance.CurrentScore >= 1400 && GameManager.instance.CurrentScore < 1600)
            {
                Debug.Log("-----");
                int i = Random.Range(1, 101);
                if (i <= 60)
                {
                    hole.SetActive(true);
                }
            }
            else if (GameManager.instance.CurrentScore >= 1600 && GameManager.instance.CurrentScore < 1800)
            {
                Debug.Log("-----");
                int i = Random.Range(1, 101);
                if (i <= 70)
                {
                    hole.SetActive(true);
                }
            }
            else if (GameManager.instance.CurrentScore >= 1800)
            {
                Debug.Log("-----");
                int i = Random.Range(1, 101);
                if (i <= 80)
                {
                    hole.SetActive(true);
                }
            }

        }
    }
}
