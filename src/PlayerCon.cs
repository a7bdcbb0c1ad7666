/*
 * Controls the player's car: while the game runs it moves at runSpeed along the direction it
 * faces, and it turns while a left or right input is held. Enter and exit triggers flip the
 * igEnter and igExit flags, so a road piece can only be entered through its entrance and left
 * through its exit. Touching a side or the wrong gate ends the game. CreatePoint triggers count
 * passes and spawn the next road, and the GameStart trigger starts the camera follow. GameOver
 * stops the car, spawns the boom effect and disables the car.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerCon : MonoBehaviour {
    public GameObject boom;
    //鼠标左右点击设置
    public bool left;
    public bool right;
    //让刚体拿到小车上，获取刚体（整体控制组件）
    public Rigidbody2D rig;
    //上下坡转弯
    public float rotateSpeed = 1.0f;
    public float runSpeed = 2;

    /// <summary>
    /// True while the car may pass entrances; OnTriggerExit2D and OnEnable always set it opposite
    /// to igExit.
    /// </summary>
    public bool igEnter=true;
    public bool igExit;
    //游戏开始以后车子才行动
    public bool gameStart;
    //到达终点
    public GameObject finish;

    public GameObject currentRoad;


    public GameObject carLight;
    //设置车辆的阴影
    public GameObject shadow;
    //死亡时的速度（用于弹起效果）
    public Vector2 speedBeforeDie;
    //一进来车子就动游戏还未开始
    public bool cameraMove;
    void Awake()
    {
        //获取刚体：应用给车子
        rig = gameObject.GetComponent<Rigidbody2D>();
    }
    void Start()
    {
        
        gameObject.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.LoadSprite(GameManager.instance.CurrentSkin);
        shadow.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.LoadSprite(GameManager.instance.CurrentSkin);
        // Every skin except 28 gets its own light sprite; skin 28 keeps whatever sprite the light
        // already has.
        if (GameManager.instance.CurrentSkin != 28)
        {
            carLight.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.LoadLight(GameManager.instance.CurrentSkin);
        }


    }

    void OnEnable () {
        // Resets the gate flags and inputs, so a re-enabled car can enter and starts with no turn
        // held.
        igEnter = true;
        igExit = false;
        left = false;
        right = false;
        // The light fades out over 1 second, back in over 1 second, and repeats by calling itself
        // from the last callback; the loop of an earlier enable is killed first.
        carLight.GetComponent<SpriteRenderer>().DOKill();
        LightSplash();

    }
    //设置车头灯持续闪动
    public void LightSplash()
    {
        // Each tween rebuilds the colour from the light's current rgb, so only alpha moves between
        // 0 and 1.
        carLight.GetComponent<SpriteRenderer>().DOColor(new Color(carLight.GetComponent<SpriteRenderer>().color.r, carLight.GetComponent<SpriteRenderer>().color.g, carLight.GetComponent<SpriteRenderer>().color.b, 0), 1).OnComplete(() => {
            carLight.GetComponent<SpriteRenderer>().DOColor(new Color(carLight.GetComponent<SpriteRenderer>().color.r, carLight.GetComponent<SpriteRenderer>().color.g, carLight.GetComponent<SpriteRenderer>().color.b, 1), 1).OnComplete(() => {
                LightSplash();
            });
        });
    }
    //第一步：获取角度：小车角度（汽车父类）；第二步：根据角度计算速度①将角度转为弧度，取Sintheta的正值;②获取Costheta的正值;
    //根据角度来判断速度
    public void Move()
    {
        // All four branches compute the same vector, (-sin z, cos z) times runSpeed, which is the
        // car's local up axis. For example, z = 0 gives (0, runSpeed) straight up, and z = 90
        // gives (-runSpeed, 0) to the left, so the speed is always runSpeed.
        if(gameObject.transform.rotation.eulerAngles.z>=270&&transform.rotation.eulerAngles.z < 360)
        {
            rig.velocity= new Vector2(Mathf.Sin(Mathf.Deg2Rad * (360 - transform.rotation.eulerAngles.z)), Mathf.Cos(Mathf.Deg2Rad * (360 - transform.rotation.eulerAngles.z))) * runSpeed;
        }
        else if(transform.rotation.eulerAngles.z >= 180 && transform.rotation.eulerAngles.z < 270)
        {
            rig.velocity= new Vector2(Mathf.Sin(Mathf.Deg2Rad * (360- transform.rotation.eulerAngles.z)), Mathf.Cos(Mathf.Deg2Rad * (360- transform.rotation.eulerAngles.z)))*runSpeed;
        }
        else if (transform.rotation.eulerAngles.z >=90 && transform.rotation.eulerAngles.z < 180)
        {
            rig.velocity=new Vector2(Mathf.Sin(-Mathf.Deg2Rad*transform.rotation.eulerAngles.z),Mathf.Cos(Mathf.Deg2Rad*transform.rotation.eulerAngles.z))*runSpeed;
        }
        else if (transform.rotation.eulerAngles.z >= 0 && transform.rotation.eulerAngles.z < 90)
        {
            rig.velocity = new Vector2(-Mathf.Sin(Mathf.Deg2Rad * transform.rotation.eulerAngles.z), Mathf.Cos(Mathf.Deg2Rad * transform.rotation.eulerAngles.z))*runSpeed;
        }
    }
    void FixedUpdate()
    {

        if(cameraMove)
        Camera.main.gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -10);
    }
    public void TurnLeft() {

        left = true;
    }
    public void CancelTurnLeft()
    {
        left = false;
    }
    public void TurnRight() {
        right = true;
    }
    public void CancelTurnRight()
    {
        right = false;
    }
    void Update () {
        //当游戏开始的时候执行
        if (gameStart) {
            // Velocity is recomputed every frame from the current angle, so turning changes the
            // direction of travel immediately.
            Move();
        }
        
        //实际旋转小车
        if (left)
        {
            //朝哪转：钥匙是Vector3（z轴放入3D中相当于2D中的y轴），旋转速度
            transform.Rotate(Vector3.forward * rotateSpeed*Time.timeScale);
        }
        else if(right )
        {
            //朝哪转：钥匙是Vector3（z轴放入3D中相当于2D中的y轴）
            transform.Rotate(-Vector3.forward * rotateSpeed * Time.timeScale);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Side")) {
            
            Debug.Log("Game Over");
            GameOver();
        }else if (collision.gameObject.layer == LayerMask.NameToLayer("Exit")||collision.gameObject.layer==LayerMask.NameToLayer("Exit1")) {
            /*如果碰到出口的碰撞就直接不执行GameOver程序*/
            if (igExit) {
                return;
            }else {
                GameOver();
            }
        }else if(collision.gameObject.layer==LayerMask.NameToLayer("Enter") || collision.gameObject.layer == LayerMask.NameToLayer("Enter1"))
        {
            /*如果碰到入口的碰撞器就关闭遮罩，使小车能正常通过*/
            if (igEnter)
            {
                //碰到Enter关闭Mask
                collision.gameObject.transform.parent.Find("Mask").gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("Game Over");
                GameOver();
            }

        }
        //产生随机地图
        if (collision.gameObject.layer == LayerMask.NameToLayer("CreatePoint"))
        {
            currentRoad = collision.gameObject.transform.parent.gameObject;
            collision.gameObject.transform.parent.GetComponent<Road>().passTime++;
            // Only the second pass spawns a road and schedules this piece's removal in 10 seconds;
            // later passes just keep counting.
            if (collision.gameObject.transform.parent.GetComponent<Road>().passTime == 2)
            {
                MapManager.instance.CreateNewRoad();
                //使用时自动删除道路
                Destroy(collision.transform.parent.gameObject,10);
            }
        }
        if(collision.gameObject.layer == LayerMask.NameToLayer("GameStart"))
        {
            GameScene.instance.mask.SetActive(false);
            cameraMove = true;
        }
    }

    private void OnTriggerExit2D (Collider2D collision)
    {
        // Leaving an entrance re-shows its mask and switches to exit mode, where a further
        // entrance ends the game and exits pass. Leaving an exit switches back.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Enter1"))
        {
            igEnter = false;
            igExit = true;
            Debug.Log("离开入口");
            collision.gameObject.transform.parent.Find("Mask").gameObject.SetActive(true);
        }else if(collision.gameObject.layer == LayerMask.NameToLayer("Exit1"))
        {
            igExit = false;
            igEnter = true;
            Debug.Log("离开出口");
        }
    }
    /*游戏结束*/
    public void GameOver()
    {
        //爆炸声
        AudioManager.PlaySound(0, false);
        // Clearing gameStart stops Update from calling Move.
        gameStart = false;
        //把车子停止下来
        rig.velocity=Vector2.zero;
        //生成爆炸特效,把父类id设置为同一个，特效就在路的上一个
        Instantiate(boom, gameObject.transform.position, Quaternion.identity,gameObject.transform.parent);
        //游戏结束将车子隐藏
        gameObject.SetActive(false);
    }
}
