/*
 * Builds a driving track from table data and runs the single-player and multiplayer sessions on
 * it. CreateRoad looks up a roadData row, reads up to thirty block IDs into grid groups, and
 * _create lays their pieces out along +x (dir 0) or -z (any other dir), adding a connector at each
 * change of direction and recording corners, safe points and an end piece; CombineMesh then merges
 * the child meshes into this object's own mesh. StarGame and MultiPlayStarGame rebuild the road,
 * place the player car and derive the finish point and angle from the last two road objects; the
 * multiplayer path also spawns AI cars on a starting grid. The continue methods respawn a car at a
 * safe point chosen by distance and position. Most of these methods share roadObjs,
 * roadCornerList, safePoints, startPos, finishPos, lastDir and the cached car.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using ToolsNS;
using System;
using SLT;
/// <summary>
/// 根据道路数据创建道路，终点红灯作为子节点创建出来
/// </summary>
public class MapCreater : MonoBehaviour {
    /// <summary>
    /// 用于汽车根节点
    /// </summary>
    public GameObject carRoot;
    /// <summary>
    /// Camera follower, re-initialised after every placement or respawn of the player car.
    /// </summary>
    public GameCameraFllow carCam;
    /// <summary>
    /// Every connector and grid piece in build order, with the end piece appended last; StarGame
    /// reads the first entry for the start and the last two for the finish.
    /// </summary>
    public List<GameObject> roadObjs = new List<GameObject>();
    /// <summary>
    /// One parent object per grid group plus the "End" parent; DestroyRoads destroys these, and
    /// with them every piece under them.
    /// </summary>
    public List<GameObject> roadParents = new List<GameObject>();
    /// <summary>
    /// Prefabs looked up by name through objsDic: grid resource names, plus "Connect", "Connect_r"
    /// and "EndPoint".
    /// </summary>
    public List<GameObject> objs;
    
    /// <summary>
    /// Filled from objs in Start; Dictionary.Add throws if two prefabs in objs share a name.
    /// </summary>
    public Dictionary<string,GameObject> objsDic;
    private roadData m_roadData; 
    /// <summary>
    /// When set, Start builds a road at once and TestLoad reloads scene 0 with the next road ID ten
    /// seconds later.
    /// </summary>
    public bool AutioNext;
    public int RoadID = 1;
    private CarController car;
    /// <summary>
    /// Respawn candidates filled by _create; world positions searched by ContinueGame,
    /// MultiContinueGame and MultiAIContinue.
    /// </summary>
    public List<Vector3> safePoints = new List<Vector3>();
    public Vector3 startPos;
    public Vector3 finishPos;
    /// <summary>
    /// One entry for the first grid of the track and one per connector; roadCornerList[0].roadWidth
    /// sizes the multiplayer grid, and the music and building placers walk the list in order.
    /// </summary>
    public List<RoadCorner> roadCornerList = new List<RoadCorner>();
    /// <summary>
    /// A value of 1 makes ContinueGame switch the car's lights on without a tween.
    /// </summary>
    private int normalModelWeatherType;

    public GameObject crownObj;
    public GameObject speedCubePerfab;
    public GameObject speedCubePerfabLeft;
    public GameObject speedCubePerfabMid;
    /// <summary>
    /// Holds the speed cubes; destroyed and recreated at the start of each _create, separate from
    /// roadParents.
    /// </summary>
    private Transform speedCubeParent;
    /// <summary>
    /// While true and multiCars is not empty, Update keeps the crown over the leading car;
    /// StarGame, OnExit and OnDisable clear it.
    /// </summary>
    public bool isCrown;
    private Vector3 multiTempDis;
    /// <summary>
    /// Index into multiCars of the car nearest the finish, as found by Update.
    /// </summary>
    private int crownParentIndex;
    /// <summary>
    /// Hidden at every build and shown only when the current level ID is 2.
    /// </summary>
    public GameObject[] levelGuides;
    public bool openOutsideSafeWall;
    public bool openInsideSafeWall;
    
    #region 多人模式
    /// <summary>
    /// Maps a difficulty of 1 to 5 to ten AI grade letters; CreateAICar samples one letter per AI
    /// car from the row.
    /// </summary>
    private Dictionary<int,List<char>> multiLevelDifficultyDic = new Dictionary<int, List<char>>();
    /// <summary>
    /// AI car transforms in spawn order followed by the player's transform; the grid shuffle relies
    /// on this matching carpoints in count.
    /// </summary>
    private List<Transform> multiCars = new List<Transform>();
    private List<CarControllerAI> aiCarList = new List<CarControllerAI>();
    public GameObject aiCarPrefab;
    /// <summary>
    /// Letters sampled for this race, indexed by AI car number.
    /// </summary>
    private List<char> selectMultiDifDic;
    /// <summary>
    /// Start slots: the player's position first, then one slot per AI car on levels 8 and up.
    /// </summary>
    private List<Vector3> carpoints;
    #endregion

    private List<GameObject> cubes = new List<GameObject>();
    /// <summary>
    /// Static so the ID survives the scene reload in TestLoad; -1 means it has not been seeded from
    /// RoadID yet.
    /// </summary>
    private static int _RoadID = -1;
    /// <summary>
    /// Direction of the previous piece, -1 before the first grid; left holding the final direction,
    /// which CreateMusicObj and Createbuilds read.
    /// </summary>
    private int lastDir = -1;
    private List<gridgroupData> m_gridGroup;
    public MusicEff musicEff;
    public BuildCreater buildCreater;
    /// <summary>
    /// The "End" parent at the track's final offset; also the last target for the music and
    /// building points.
    /// </summary>
    private GameObject _gridGroupObj;

    // Use this for initialization
    void Start () {
		objsDic = new Dictionary<string, GameObject>();
		foreach(GameObject obj in objs)
		{
			objsDic.Add(obj.name, obj);
		}
		if (AutioNext)
		{
			
        	// The reload timer starts before the build, so it runs even if CreateRoad finds no
        	// road.
        	StartCoroutine(TestLoad());
			// The first run takes the inspector's RoadID; after a reload the static keeps the
			// incremented value.
			if(_RoadID==-1)
            {
                _RoadID = RoadID;
            }
	        CreateRoad(_RoadID);
		}
        // The lookup in CreateAICar needs multLevelDifficulty to be one of these keys, 1 to 5, or
        // the indexer throws.
        multiLevelDifficultyDic.Clear();
        multiLevelDifficultyDic.Add(1,new List<char> {'C','C','C','C','C','D','D','D','D','D'});
        multiLevelDifficultyDic.Add(2,new List<char> {'B','B','C','C','C','C','D','D','D','D'});
        multiLevelDifficultyDic.Add(3,new List<char> {'A','A','B','B','B','C','C','C','C','C'});
        multiLevelDifficultyDic.Add(4,new List<char> {'S','A','A','B','B','B','B','B','B','B'});
        multiLevelDifficultyDic.Add(5,new List<char> {'S','S','S','A','A','A','A','A','A','B'});
    }

    private IEnumerator TestLoad()
    {
        // After ten seconds the static ID moves to the next road and scene 0 is loaded again.
        yield return new WaitForSeconds(10f);
	    _RoadID += 1;
	    Application.LoadLevel(0);
    }
    private void Update()
    {
        // Picks the car with the smallest |dx|+|dz| to finishPos; with <= a tie goes to the later
        // car. Example: cars at (10,0,-5) and (3,0,-3) with the finish at the origin give 15 and
        // 6, so index 1 wears the crown.
        if(isCrown && multiCars.Count > 0)
        {
            float tempdis = float.MaxValue;
            for(int i = 0;i < multiCars.Count ;i ++)
            {
                multiTempDis = multiCars[i].position - finishPos;
                if(Mathf.Abs(multiTempDis.x) + Mathf.Abs(multiTempDis.z) <= tempdis)
                {
                    tempdis = Mathf.Abs(multiTempDis.x) + Mathf.Abs(multiTempDis.z);
                    crownParentIndex = i;
                }
            }
            if(!crownObj.activeInHierarchy)
                crownObj.SetActive(true);
            // The crown floats two units above the chosen car.
            crownObj.transform.position = multiCars[crownParentIndex].position + Vector3.up*2f;
        }
        else if(crownObj.activeInHierarchy)
            crownObj.SetActive(false);
    }

    /// <summary>
    /// 根据道路序号创建道路
    /// 根据道路数据调用_create方法
    /// </summary>
    public void CreateRoad(int roadID, bool isSpeed = false)
    {
		// Guides are hidden before the table lookup, so a missing road still leaves them hidden.
		for(int i = 0; i<levelGuides.Length; i++)
		{
		     levelGuides[i].gameObject.SetActive(false);
		}

        // The group list is reset before the lookup; if the row is missing the method returns
        // without building anything.
        m_gridGroup = new List<gridgroupData> ();
        m_roadData = Table<roadData>.Find(roadID);
        if (m_roadData == null)
        {
            Debug.Log("没有这条路:" + roadID);
            return;
        }
        // Order matters: the groups must be loaded before _create lays them out, and the pieces
        // must exist before CombineMesh merges their meshes.
        Initgridgroup();
        _create(isSpeed);
        CombineMesh();
        
		if(GameData.Instance.currentLevelID == 2)
		{
		    for(int i = 0; i<levelGuides.Length; i++)
		    {
		        levelGuides[i].gameObject.SetActive(true);
		    }
		}

        // The car root is shown 0.1 seconds later rather than in this frame.
        StartCoroutine(DelayShow());
    }

    private IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(0.1f);
        carRoot.gameObject.SetActive(true);
    }
    private void Initgridgroup()
    {
        // Reads the int properties Block1 to Block30 of the row by reflection, so the row type
        // must expose all thirty.
        for(int i = 1; i <= 30; ++i)
        {
            int blockID = (int)(m_roadData.GetType().GetProperty("Block" + i).GetValue(m_roadData, null));
            // A block ID of 0 marks an empty slot, and IDs with no gridgroupData row are skipped
            // too; the rest keep their slot order.
            if (blockID == 0) continue;
            gridgroupData tmp = Table<gridgroupData>.Find(blockID);
            if (tmp == null) continue;
            tmp.InitGrids();
            m_gridGroup.Add(tmp);
        }
        Debug.Log("m_gridGroup.Count:" + m_gridGroup.Count);
    }

    /// <summary>
    /// 如果外部设置了需要游戏初始化轨道的话，那么就调用此方法初始化游戏轨道
    /// </summary>
    public Vector3 StarGame()
    {
        // The crown is turned off, old pieces are destroyed, then the road for the current level
        // is rebuilt before anything reads roadObjs.
        isCrown = false;
        DestroyRoads();
        CreateRoad(GameData.Instance.currentLevelID);
        GameController.Instance.colorHelper.LoadEnvironment(m_roadData.sceneColor);
        normalModelWeatherType = EndLessMapCreater.Instance.carChallenge.NormalModelWeather(GameData.Instance.currentLevelID);
        carRoot.SetActive(true);
        Debug.Log(roadObjs[0].transform.localScale.z*12f);
        // Start is the first piece's position moved 12 along x, 0.1 up and back half of its z
        // scale times 12. Example: a z scale of 2 gives an offset of (12, 0.1, -12).
        startPos = roadObjs [0].transform.position + new Vector3(12, 0.1f, -roadObjs[0].transform.localScale.z * 12f * 0.5f);
        carRoot.transform.position = startPos;
        carCam.Init();
        car = carRoot.GetComponent<CarController>();
        car.bgIndex = UnityEngine.Random.Range(1, 6);
        car.GameReady(GameModel.normal);
        car.continueTimes = 2;
        //计算终点位置和方向
        var lastSumPos = roadObjs[roadObjs.Count - 1].transform.position;
        var finalPos = lastSumPos + new Vector3(0, 0, -(roadObjs[roadObjs.Count - 1].transform.localScale.z * 12f * 0.5f));    
        var last1SumPos = roadObjs[roadObjs.Count - 2].transform.position;
        var finalPos1 = last1SumPos + new Vector3(0, 0, -(roadObjs[roadObjs.Count - 2].transform.localScale.z * 12f * 0.5f));
        var diffPos = (finalPos - finalPos1);
        
        finishPos = finalPos;
        // If the last step between the two points is mostly along x, the track ends on an x run
        // and the finish angle is 90; otherwise 180. Example: a difference of (20,0,-3) gives 90.
        if(Mathf.Abs(diffPos.x) > Mathf.Abs(diffPos.z))
            car.finishAngle = 90;
        else
            car.finishAngle = 180f;
        Debug.Log("终点角度：" + car.finishAngle);
        ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).InitGrogress(startPos, finishPos, carRoot.transform,GameModel.normal);
        Debug.Log("多人模式路面宽度：" + roadCornerList[0].roadWidth);
        // Returns the first piece's position, not the car start.
        return roadObjs[0].transform.position;
    }

    #region Multi Game Logic
    /// <summary>
    /// Same flow as StarGame for multiplayer: rebuilds with isSpeed set, resets the rank, puts the
    /// player on layer 0 and then spawns the AI field.
    /// </summary>
    public void MultiPlayStarGame()
    {
        DestroyRoads();
        CreateRoad(GameData.Instance.currentLevelID,true);
        GameController.Instance.MultiRank = 1;
        GameController.Instance.colorHelper.LoadEnvironment(m_roadData.sceneColor);
        carRoot.SetActive(true);
        Debug.Log(roadObjs[0].transform.localScale.z*12f);
        startPos = roadObjs [0].transform.position + new Vector3(12, 0.1f, -roadObjs[0].transform.localScale.z * 12f * 0.5f);
        carRoot.transform.position = startPos;
        carRoot.layer = 0;
        carCam.Init();
        car = carRoot.GetComponent<CarController>();
        car.bgIndex = UnityEngine.Random.Range(1, 6);
        car.GameReady(GameModel.Multiplayer);
        // The weather comes from the multiplayer level ID, while the road is built from
        // currentLevelID.
        normalModelWeatherType = EndLessMapCreater.Instance.carChallenge.NormalModelWeather(GameData.Instance.currentMultLevelID);
        car.continueTimes = 2;
        UtilTools.SetLayer(car.gameObject,0);
        //计算终点位置和方向
        var lastSumPos = roadObjs[roadObjs.Count - 1].transform.position;
        var finalPos = lastSumPos + new Vector3(0, 0, -(roadObjs[roadObjs.Count - 1].transform.localScale.z * 12f * 0.5f));    
        var last1SumPos = roadObjs[roadObjs.Count - 2].transform.position;
        var finalPos1 = last1SumPos + new Vector3(0, 0, -(roadObjs[roadObjs.Count - 2].transform.localScale.z * 12f * 0.5f));
        var diffPos = (finalPos - finalPos1);
        
        finishPos = finalPos;
        if(Mathf.Abs(diffPos.x) > Mathf.Abs(diffPos.z))
            car.finishAngle = 90;
        else
            car.finishAngle = 180f;
        ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).InitGrogress(startPos, finishPos, carRoot.transform,GameModel.Multiplayer);
        // Stored before CreateAICar, which replaces it on levels 8 and up once the grid is
        // shuffled.
        car.originPos = car.transform.position;
        
        // The first corner's width decides how many AI cars fit and where the grid lanes lie.
        CreateAICar(roadCornerList[0].roadWidth);
    }
    /// <summary>
    ///创建车量 Ai
    /// </summary>
    private void CreateAICar(float roadwidth)
    {
        // Resets all per-race lists and the shared name and rank lists before spawning.
        carpoints = new List<Vector3>();
        GameController.Instance.isDiaplayResult = false;
        GameController.Instance.rankNameList.Clear();
        GameController.Instance.aiNames.Clear();
        multiCars.Clear();
        aiCarList.Clear();
        //1.整体难度增加
        if (GameData.Instance.multLevelFinishTimes >= 2) 
            GameData.Instance.multLevelDifficulty += 1;
        //2.整体难度降低
        if (GameData.Instance.multLevelFinishTimes <= -2)
            GameData.Instance.multLevelDifficulty -= 1;
        MrAdManager.Event("multi_play", GameData.Instance.multLevelDifficulty.ToString(), string.Empty);
        carpoints.Add(car.transform.position);
        var aiCarNum = 0;
        {
            RoadCorner tempRoadCorner = roadCornerList[0];
            // Count is half the road width minus one, clamped to 2 to 10, then capped by the level
            // ID below level 8. Example: width 18 gives 8; on level 5 that becomes 5, and on level
            // 1 it drops to 1 despite the clamp.
            aiCarNum = (int) (tempRoadCorner.roadWidth / 2.0f) - 1;
            aiCarNum = Mathf.Clamp(aiCarNum, 2, 10);
            if (GameData.Instance.currentLevelID < 8)
            {
                aiCarNum = Mathf.Min(aiCarNum, GameData.Instance.currentLevelID);
            }
        }
        int isLeftNum = aiCarNum / 2;
        int isrightNum = aiCarNum - isLeftNum;
        // The result is indexed by i for levels above 5, so it needs at least aiCarNum letters.
        selectMultiDifDic = ToolsNS.MyExtension.GetRandomList(multiLevelDifficultyDic[GameData.Instance.multLevelDifficulty],aiCarNum);
        //根据车辆等级获取名字 (根据车辆上下限获取随机名字)
        GameController.Instance.aiNames = NameCreater.GetName(aiCarNum, aiCarNum / 2);
        for (int i = 0; i < aiCarNum; i++)
        {
           CarControllerAI carAiCopy = Instantiate(aiCarPrefab).GetComponent<CarControllerAI>();
           // Level window is maxCarLevel-5 to maxCarLevel+6, each clamped to 1..50; int
           // Random.Range excludes the upper bound, so a max level of 10 picks 5 to 15, and with
           // both ends at 50 it returns 50.
           int minLevel = GameData.Instance.maxCarLevel - 5;
           int maxLevel = GameData.Instance.maxCarLevel + 6;
            minLevel = Mathf.Clamp(minLevel, 1, 50);
            maxLevel = Mathf.Clamp(maxLevel, 1, 50);
           CarItem aiItem = SlotManager.Instance.GetCarItemById(UnityEngine.Random.Range(minLevel,maxLevel));
           GameObject gameCar = Instantiate(LoadCarItem(aiItem));
           carAiCopy.carItem = aiItem;
           carAiCopy.mapCreater = this;
           carAiCopy.aiName = GameController.Instance.aiNames[i];
           gameCar.transform.SetParent(carAiCopy.transform, false);
           UtilTools.SetLayer(carAiCopy.gameObject,0);
           gameCar.transform.localPosition = Vector3.zero;
           aiCarList.Add(carAiCopy);
           multiCars.Add(carAiCopy.transform);
           carAiCopy.ChangePeople();
           // The car model must contain a BoxCollider object with a MeshRenderer under it, or this
           // line throws.
           carAiCopy.carBox = gameCar.GetComponentInChildren<BoxCollider>().transform.GetComponentInChildren<MeshRenderer>().transform;
           carAiCopy.carFBXRoot = gameCar.transform;
           GameObject dirftRoot = new GameObject("DriftTrailRoot");
           dirftRoot.transform.SetParent(carAiCopy.carFBXRoot, false);
           carAiCopy.DriftTrailRoot = dirftRoot;
           // The start rotation is read 0.1 seconds later through a timer named by the car's
           // index.
           TimerManager.AddDelayTimer($"SetStartRotate{i}", 0.1f, args =>
           {
               carAiCopy.startRotate = gameCar.transform.localEulerAngles;
           });
           //设置ai车起始点
           if (GameData.Instance.currentLevelID < 8)
           {
               carAiCopy.transform.position = new Vector3(startPos.x + 7 * (i + 1), startPos.y,
                   startPos.z - Mathf.Pow(-1f, i) * 3f);
           }
           else
           {
               // On levels 8 and up only a slot is recorded here; its z is replaced when the lanes
               // are assigned below.
               carpoints.Add(new Vector3(startPos.x + 7 * (i + 1), startPos.y,
                   startPos.z - ((isrightNum / 2 - 1) * 2 + 1)));
           }
           // On levels 8 and up this is set again once the grid slots are shuffled below.
           carAiCopy.originPos = carAiCopy.transform.position;
           //设置ai等级
           if (GameData.Instance.currentLevelID <= 5)
               carAiCopy.AILevel = 'D';
           else
               carAiCopy.AILevel = selectMultiDifDic[i];
           // AI cars share the player's finish angle so all cars end facing the same way.
           carAiCopy.finishAngle = car.finishAngle;
           carAiCopy.GameReady();
           ((GamePanel) UIManager.Instance.GetPanel(PanelType.GamePanel)).AddNPC(carAiCopy.gameObject.transform, carAiCopy.carItem);
        }
        // The player is added last, giving aiCarNum+1 transforms to match the aiCarNum+1 entries
        // of carpoints.
        multiCars.Add(car.transform);
        //设置玩家车辆起始点
        if (GameData.Instance.currentLevelID >= 8)
        {
            List<Vector3> tempOrder = new List<Vector3>();
            List<int> randomIndexDic = new List<int>();
            for (int i = 0; i < carpoints.Count; i++)
            {
                Vector3 temPoint = carpoints[i];
                // Three lanes by i%3 at -w/2-w/5, -w/2 and -w/2+w/5 in world z. Example: width 20
                // gives -14, -10 and -6.
                if (i % 3 == 0)
                    temPoint.z = -roadwidth / 5.0f - roadwidth / 2.0f;
                else if (i % 3 == 1)
                    temPoint.z = -roadwidth / 2.0f;
                else if (i % 3 == 2)
                    temPoint.z = roadwidth / 5.0f - roadwidth / 2.0f;
                carpoints[i] = temPoint;
                randomIndexDic.Add(i);
            }
            // Draws indices without replacement, so tempOrder is a random permutation of the slots
            // and each car gets a distinct one.
            for (int i = 0; i < carpoints.Count; i++)
            {
                int index = UnityEngine.Random.Range(0, randomIndexDic.Count);
                int randomIndex =randomIndexDic[index];
                tempOrder.Add(carpoints[randomIndex]);
                randomIndexDic.RemoveAt(index);
            }
            // Positions are applied in multiCars order, so the player takes the last shuffled
            // slot.
            for(int i = 0;i< multiCars.Count;i++)
            {
                multiCars[i].position = tempOrder[i];
            }
            // Origins are refreshed after the shuffle so a respawn with no safe point returns each
            // car to its grid slot.
            aiCarList.ForEach(aiCar => aiCar.originPos = aiCar.transform.position);
            car.originPos = car.transform.position;
        }
        // Turns off collisions between objects on layer 13 and each other.
        Physics.IgnoreLayerCollision(13,13,true);
    }
    
    /// <summary>
    /// 载入车辆
    /// </summary>
    public GameObject LoadCarItem(CarItem carItem)
    {
        // Loads Resources/Cars/<car_path>/<car_path>; the folder and prefab share the same name.
        string carPath = "Cars/" + carItem.car_path + "/" + carItem.car_path;
        return Resources.Load<GameObject>(carPath);
    }
    /// <summary>
    /// AI cars are started first, then the player car.
    /// </summary>
    public void MultiSureStart()
    {
        if(aiCarList.Count > 0)
        {
            for (int i = 0; i < aiCarList.Count; i++)
            {
                aiCarList[i].CarStart();
            }
        }
        car.CarStart();
    }
    
    #endregion

    /// <summary>
    /// car is only assigned by the start and continue methods, so this guards calls made before any
    /// of them.
    /// </summary>
    public void SureCarStart()
    {
        if(car != null)
            car.CarStart();
    }
    
    /// <summary>
    /// Finds the closest safe point, by squared distance to where the car left the track, whose x
    /// is not past that spot and whose z is greater. Example: leaving at (50,0,-30), (40,0,-20)
    /// qualifies, (60,0,-20) fails on x and (40,0,-40) fails on z.
    /// </summary>
    public void ContinueGame()
    {
        car = carRoot.GetComponent<CarController>();
        
        float minDis = float.MaxValue;
        int safePiontIndex = -1;
        for (int i = 0; i < safePoints.Count; i++)
        {
            float dis = Vector3.SqrMagnitude(safePoints[i] - car.lastLeavePos);
            if (dis < minDis)
            {
                if (safePoints[i].x <= car.lastLeavePos.x)
                {
                    if (safePoints[i].z > car.lastLeavePos.z)
                    {
                        minDis = dis;
                        safePiontIndex = i;
                    }
                }
            }
        }

        // -1 means no candidate was found, so the car falls back to the start position.
        if (safePiontIndex == -1)
        {
            car.continuePos = car.originPos;
            carRoot.transform.position = car.originPos;
        }
        else
        {
            car.continuePos = safePoints[safePiontIndex];
            carRoot.transform.position = safePoints[safePiontIndex];
        }
        
        carRoot.SetActive(true);
        carCam.Init();
        car.ContinueGame();
        // Only weather type 1 needs the lights restored after a respawn.
        if (normalModelWeatherType == 1)
        {
            car.carChallenge.SetLightNoTweener(true);
        }
        ((GamePanel) UIManager.Instance.GetPanel(PanelType.GamePanel)).StartTimer();
    }

    /// <summary>
    /// Same respawn search as ContinueGame, then the car box is reset and the car flashes before it
    /// restarts.
    /// </summary>
    public void MultiContinueGame()
    {
        car = carRoot.GetComponent<CarController>();
        
        float minDis = float.MaxValue;
        int safePiontIndex = -1;
        for (int i = 0; i < safePoints.Count; i++)
        {
            float dis = Vector3.SqrMagnitude(safePoints[i] - car.lastLeavePos);
            if (dis < minDis)
            {
                if (safePoints[i].x <= car.lastLeavePos.x)
                {
                    if (safePoints[i].z > car.lastLeavePos.z)
                    {
                        minDis = dis;
                        safePiontIndex = i;
                    }
                }
            }
        }

        if (safePiontIndex == -1)
        {
            
            car.continuePos = car.originPos;
            carRoot.transform.position = car.originPos;
        }
        else
        {
            car.continuePos = safePoints[safePiontIndex];
            carRoot.transform.position = safePoints[safePiontIndex];
        }

        carRoot.SetActive(true);
        carCam.Init();
        car.ContinueGame();
        car.CarBoxGetBack(false);
        // Started by name so OnExit can stop it with StopCoroutine("MultiCarFlash").
        StartCoroutine("MultiCarFlash");
    }

    /// <summary>
    /// Hides and shows the car three times, 0.3 seconds each, and starts it about 1.8 seconds after
    /// the respawn.
    /// </summary>
    private IEnumerator MultiCarFlash()
    {
        for (int i = 0; i < 3; i++)
        {
            car.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            car.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
        }
        SureCarStart();
    }
    
    /// <summary>
    /// AI cars can be destroyed by OnExit while flashing, so the destroyed-object check is repeated
    /// after each wait; three 0.2-second blinks end with CarStart.
    /// </summary>
    private IEnumerator MultiAICarFlash(CarControllerAI aicar)
    {

        if (aicar == null)
        {
            yield break;
        }
        for (int i = 0; i < 3; i++)
        {
            if (aicar == null)
            {
                yield break;
            }

            if (aicar.gameObject != null)
            {
                aicar.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.2f);
            if (aicar == null)
            {
                yield break;
            }
            if (aicar.gameObject != null)
            {
                aicar.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(0.2f);
        }

        if (aicar == null)
        {
            yield break;
        }
        aicar.CarStart();
    }

    /// <summary>
    /// Same safe-point rule as the player respawn, measured from this AI car's leave position.
    /// </summary>
    public void MultiAIContinue(CarControllerAI aiCar)
    {
        float minDis = float.MaxValue;
        int safePiontIndex = -1;
        for (int i = 0; i < safePoints.Count; i++)
        {
            float dis = Vector3.SqrMagnitude(safePoints[i] - aiCar.lastLeavePos);
            if (dis < minDis)
            {
                if (safePoints[i].x <= aiCar.lastLeavePos.x)
                {
                    if (safePoints[i].z > aiCar.lastLeavePos.z)
                    {
                        minDis = dis;
                        safePiontIndex = i;
                    }
                }
            }
        }

        // -1 means no candidate was found, so the AI car goes back to its origin.
        if (safePiontIndex == -1)
        {
            aiCar.continuePos = aiCar.originPos;
            aiCar.transform.position = aiCar.originPos;
        }
        else
        {
            aiCar.continuePos = safePoints[safePiontIndex];
            aiCar.transform.position = safePoints[safePiontIndex];
        }
        
        aiCar.gameObject.SetActive(true);
        aiCar.ContinueGame();
        aiCar.CarBoxGetBack(false);
        // Started by reference rather than name, so the null checks inside it are what end it once
        // the car is destroyed.
        StartCoroutine(MultiAICarFlash(aiCar));
    }
    /// <summary>
    /// 销毁所有的组节点
    /// </summary> 
    public void DestroyRoads()
    {
        // DestroyImmediate removes the old pieces in this frame, so a CreateRoad in the same frame
        // does not find them when CombineMesh collects child meshes.
        for(int i = 0; i< roadParents.Count; ++i)
        {
            DestroyImmediate(roadParents[i]);
        }
        roadParents.Clear();
        roadObjs.Clear();
        musicEff.ClearAll();
        ((GamePanel)UIManager.Instance.GetPanel(PanelType.GamePanel)).ClearAll();
    }

    /// <summary>
    /// 创建组
    /// </summary>
    public void _create(bool isSpeed)
    {
        // total_x and total_y hold each group's offset; x and y are offsets inside a group, with y
        // running along z and only ever decreasing.
        float total_x = 0;
        float total_y = 0;
        float last_width = 0;
        lastDir = -1;
        safePoints.Clear();
        roadCornerList.Clear();
        if (speedCubeParent != null)
            DestroyImmediate(speedCubeParent.gameObject);
        speedCubeParent = new GameObject("SpeedCubes").transform;
        // allgridconnect is the total grid count and allgridcount the 1-based count reached so
        // far; their ratio splits the track into halves for levels 11 to 30.
        int allgridcount = 0;
        int allgridconnect = 0;
        // Flipped after every connector on levels 31 to 40 so the IN and OUT walls alternate.
        bool ConnectInIsActive = true;
        foreach (var gg in m_gridGroup)
        {
            foreach (var g in gg.m_grids)
            {
                allgridconnect++;
            }
        }
        foreach (var gg in m_gridGroup)
        {
            // Each group gets its own parent named by its UID, placed at the offset reached by the
            // previous groups.
            GameObject tmpgridGroupObj = new GameObject(gg.UID.ToString());
            tmpgridGroupObj.transform.SetParent(this.transform, false);
            tmpgridGroupObj.transform.localPosition = new Vector3(total_x, 0, total_y);
            roadParents.Add(tmpgridGroupObj);
            float x = 0;
            float y = 0;
            // iscross stays true only if every grid in the group has resId 1 or 8; uid holds the
            // dir of the group's first grid.
            bool iscross = true;
            int uid = -1;
            foreach(var g in gg.m_grids)
            {
                //道路宽度
                allgridcount++;
                // Below level 30 the width factor is 1.5-0.01×level, otherwise 1.2. Example: level
                // 10 makes a width-10 grid 14 wide.
                float width = g.width *1.2f;
                if(GameData.Instance.currentLevelID < 30)
                    width = g.width * (1.5f - 0.01f *GameData.Instance.currentLevelID);
                // A connector is added only when the direction changes after the first grid.
                if (lastDir != g.dir && lastDir != -1)
                {
                    GameObject Connect = null;
                    if (g.dir == 0)
                    {
                        Connect = Instantiate(objsDic["Connect_r"]);
                    }
                    else
                    {
                        Connect = Instantiate(objsDic["Connect"]);
                    }

                    // Levels up to 10 show both the OUT and IN walls on every connector.
                    if (GameData.Instance.currentLevelID <= 10)
                    {
                        Connect.FindChild("OUT").transform.gameObject.SetActive(true);
                        Connect.FindChild("IN").transform.gameObject.SetActive(true);
                    }
                    else if (GameData.Instance.currentLevelID <= 20)
                    {
                        // Levels 11 to 20 always show OUT; IN shows in the first half, and later
                        // only after a saved failure. Integer division: 10 grids show IN on grids
                        // 1 to 4.
                        if(allgridcount < allgridconnect / 2)
                            Connect.FindChild("IN").transform.gameObject.SetActive(true);
                        else
                        {
                            int tempFailConnect = PlayerPrefs.GetInt("FailCount");
                            if(tempFailConnect > 0)
                                Connect.FindChild("IN").transform.gameObject.SetActive(true);
                            else
                                Connect.FindChild("IN").transform.gameObject.SetActive(false);
                        }
                        Connect.FindChild("OUT").transform.gameObject.SetActive(true);
                    }
                    else if (GameData.Instance.currentLevelID <= 30)
                    {
                        // Levels 21 to 30: in the first half IN always shows and OUT needs a
                        // failure; in the second half OUT always shows and IN needs two or more
                        // failures.
                        var failCount = PlayerPrefs.GetInt("FailCount");
                        if (allgridcount < allgridconnect / 2)
                        {
                            if(failCount > 0)
                                Connect.FindChild("OUT").transform.gameObject.SetActive(true);
                            else
                                Connect.FindChild("OUT").transform.gameObject.SetActive(false);
                            
                            Connect.FindChild("IN").transform.gameObject.SetActive(true);
                        }
                        else
                        {
                            if (failCount > 1)
                                Connect.FindChild("IN").transform.gameObject.SetActive(true);
                            else
                                Connect.FindChild("IN").transform.gameObject.SetActive(false);
                            
                            Connect.FindChild("OUT").transform.gameObject.SetActive(true);
                        }
                    }
                    else if (GameData.Instance.currentLevelID <= 40)
                    {
                        // Levels 31 to 40: with two successes the walls alternate starting with
                        // OUT; otherwise failures hide them, and with no failures both are hidden.
                        var failCount = PlayerPrefs.GetInt("FailCount");
                        var successCount = PlayerPrefs.GetInt("SuccessCount");
                        if (successCount >= 2 )
                        {
                            Connect.FindChild("IN").transform.gameObject.SetActive(!ConnectInIsActive);
                            Connect.FindChild("OUT").transform.gameObject.SetActive(ConnectInIsActive);
                        }
                        else
                        {
                            if (failCount > 0)
                                Connect.FindChild("OUT").transform.gameObject.SetActive(false);
                            else
                                Connect.FindChild("OUT").transform.gameObject.SetActive(ConnectInIsActive);

                            if (failCount > 1)
                                Connect.FindChild("IN").transform.gameObject.SetActive(false);
                            else
                                Connect.FindChild("IN").transform.gameObject.SetActive(!ConnectInIsActive);

                            if (failCount == 0)
                            {
                                Connect.FindChild("IN").transform.gameObject.SetActive(false);
                                Connect.FindChild("OUT").transform.gameObject.SetActive(false);
                            }
                        }
                        ConnectInIsActive = !ConnectInIsActive;
                    }
                    else  
                    {
                        // Levels above 40 hide both walls.
                        Connect.FindChild("IN").transform.gameObject.SetActive(false);
                        Connect.FindChild("OUT").transform.gameObject.SetActive(false);
                    }
                    // The connector sits at the current offset, then the offset advances. Example
                    // for dir 0 with last_width and width 12: scale (1,1,1), x grows by 12+4=16
                    // and y drops by 2.
                    Connect.transform.SetParent(tmpgridGroupObj.transform, false);
                    Connect.transform.localPosition = new Vector3(x, 0, y);
                    if (g.dir == 0)
                    {
                        x += last_width;
                        Connect.transform.localScale = new Vector3(last_width / 12f, 1, width / 12f);
                        x +=  4 * Connect.transform.localScale.x;
                        y -=  2f * Connect.transform.localScale.z;
                    }
                    else
                    {
                        // For other directions the drop is last_width along z and the connector's
                        // scale swaps axes, then the same 4x and 2z advance follows.
                        y -=  last_width;
                        Connect.transform.localScale = new Vector3(width / 12f, 1, last_width /12f);
                        x +=  4 * Connect.transform.localScale.x;
                        y -=  2f * Connect.transform.localScale.z;
                    }
                    Connect.SetActive(true);
                    roadObjs.Add(Connect);
                    
                    #region 添加拐角及看点 

                    // Temporary objects are used only to read world positions for the corner
                    // record and are destroyed at once.
                    GameObject tmpInside = null;
                    GameObject tmpOutside = null;
                    
                    if (lastDir != g.dir)
                    {
                        if (g.dir == 1)
                        {
                            tmpInside = new GameObject($"{gg.UID}-{g.UID}");
                            tmpInside.transform.position = Connect.transform.position + new Vector3(0, 0, -last_width);
                            tmpInside.transform.position +=  Vector3.right * 4 * Connect.transform.localScale.x;
                        }
                        else
                        {
                            tmpInside = new GameObject($"{gg.UID}-{g.UID}");
                            tmpInside.transform.position = Connect.transform.position + new Vector3(last_width, 0, 0);
                            tmpInside.transform.position +=  Vector3.back * 2 * Connect.transform.localScale.z;
                        }
                    }

                    if (lastDir != g.dir)
                    {
                        if (g.dir == 1)
                        {
                            tmpOutside = new GameObject($"{gg.UID}-{g.UID}");
                            tmpOutside.transform.position = Connect.transform.position + new Vector3(width, 0, 0);
                            tmpOutside.transform.position +=  Vector3.right * 4 * Connect.transform.localScale.x;
                        }
                        else
                        {
                            tmpOutside = new GameObject($"{gg.UID}-{g.UID}");
                            tmpOutside.transform.position = Connect.transform.position + new Vector3(0, 0, -width);
                            tmpOutside.transform.position +=  Vector3.back * 2 * Connect.transform.localScale.z;
                        }
                    }
                    if(tmpInside != null && tmpOutside != null)
                    {
                        Debug.Log(tmpInside.name + tmpOutside.name);
                        // Corner type 0 when the outside point's z is at least the inside point's
                        // z, otherwise 1; isSlope marks it as a connector corner.
                        int cornerType = tmpOutside.transform.position.z >= tmpInside.transform.position.z ? 0 : 1;
                        roadCornerList.Add(new RoadCorner(){isSlope = true,insidePoint = tmpInside.transform.position,outsidePoint = tmpOutside.transform.position,roadWidth = width,turnCornerType = cornerType,isAddSpeedPot = true});

                        if (tmpInside != null)
                        {
                            Destroy(tmpInside);
                            tmpInside = null;
                        }

                        if (tmpOutside != null)
                        {
                            Destroy(tmpOutside);
                            tmpOutside = null;
                        }
                    }
                    #endregion
                    // Updating lastDir here means the grid corner block below adds nothing for
                    // this grid, so grid corners come only from the track's first grid.
                    lastDir = g.dir;
                }
                GameObject gridObj;
                // A grid whose resource name has no prefab becomes an empty object that still
                // takes up space and enters roadObjs.
                if(objsDic.ContainsKey(g.m_gridresData.name))
                    gridObj = Instantiate(objsDic[g.m_gridresData.name]);
                else
                    gridObj = new GameObject();
                gridObj.name = g.UID.ToString();
                gridObj.transform.SetParent(tmpgridGroupObj.transform, false);
                gridObj.transform.localPosition = new Vector3(x, 0, y);
                iscross &= g.resId == 1 || g.resId == 8;
                if (uid == -1)
                {
                    uid = g.dir;
                }
                // Scale is the grid length over the resource length along the run and width over
                // resource width across it. Example: length 40 on a 20-long resource gives a scale
                // of 2.
                if (g.dir == 0)
                {
                    x += g.length;
                    gridObj.transform.localScale = new Vector3((float)g.length / (float)g.m_gridresData.length, 1, width / g.m_gridresData.width);
                }
                else
                {
                    y -= g.length;
                    gridObj.transform.localScale = new Vector3(width / g.m_gridresData.width, 1, (float)g.length / (float)g.m_gridresData.length);
                }
                #region 添加拐角
                // Fires only while lastDir is -1, which is the first grid of the whole track; this
                // gives roadCornerList its first entry.
                GameObject tmpInside2 = null;
                GameObject tmpOutside2 = null;
                
                if (lastDir != g.dir)
                {
                    if (g.dir == 1)
                    {
                        tmpInside2 = new GameObject($"{gg.UID}-{g.UID}");
                        tmpInside2.transform.position = gridObj.transform.position + new Vector3(0, 0, -last_width);
                    }
                    else
                    {
                        tmpInside2 = new GameObject($"{gg.UID}-{g.UID}");
                        tmpInside2.transform.position = gridObj.transform.position + new Vector3(last_width, 0, 0);
                    }
                }

                if (lastDir != g.dir)
                {
                    if (g.dir == 1)
                    {
                        tmpOutside2 = new GameObject($"{gg.UID}-{g.UID}");
                        tmpOutside2.transform.position = gridObj.transform.position + new Vector3(width, 0, 0);
                    }
                    else
                    {
                        tmpOutside2 = new GameObject($"{gg.UID}-{g.UID}");
                        tmpOutside2.transform.position = gridObj.transform.position + new Vector3(0, 0, -width);
                    }
                }
                if (tmpInside2 != null && tmpOutside2 != null)
                {
                    int cornerType = tmpOutside2.transform.position.z >= tmpInside2.transform.position.z ? 0 : 1;
                    roadCornerList.Add(new RoadCorner(){isSlope = false,insidePoint = tmpInside2.transform.position,outsidePoint = tmpOutside2.transform.position,roadWidth = width,turnCornerType = cornerType,isAddSpeedPot = true});
                }
                if (tmpInside2 != null)
                {
                    Destroy(tmpInside2);
                    tmpInside2 = null;
                }

                if (tmpOutside2 != null)
                {
                    Destroy(tmpOutside2);
                    tmpOutside2 = null;
                }
                #endregion

                // last_width sizes the next connector and, after the loop, the end piece.
                last_width = width;
                lastDir = g.dir;
                gridObj.SetActive(true);
                roadObjs.Add(gridObj);
                //添加大小环安全点
                if(g.resId == 1 || g.resId == 8)
                {
                    if(x > 30 && g.dir == 0)
                    {
                        safePoints.Add(gridObj.transform.position + new Vector3(last_width/2f,0,-last_width/2f));
                    }
                }
            }
            // Groups made only of resId 1 or 8 grids add a safe point at the group origin, and
            // groups not on z 0 that ran past 40 get a speed cube, turned 90 degrees for -z runs.
            if (iscross)
            {
                if (uid == 0 && x > 30)
                {
                    safePoints.Add(tmpgridGroupObj.transform.position + new Vector3(last_width / 2f, 0, -last_width / 2f));
                }
                if (tmpgridGroupObj.transform.position.z != 0)
                {
                    if (uid == 0 && x > 40 || uid != 0 && y < -40)
                    {
                        GameObject gameObject = null;
                        if (uid == 0)
                        {
                            gameObject = Instantiate(speedCubePerfab);
                            Vector3 pos = tmpgridGroupObj.transform.position +
                                new Vector3(last_width / 2f + 16, 0, -last_width / 2f - 2);
                            gameObject.transform.position = pos;
                        }
                        else
                        {
                            gameObject = Instantiate(speedCubePerfabLeft);
                            Vector3 pos = tmpgridGroupObj.transform.position +
                                          new Vector3(last_width / 2f + 2, 0, -last_width / 2f - 10);
                            gameObject.transform.position = pos;
                        }
                        gameObject.transform.eulerAngles = uid == 0 ? Vector3.zero : new Vector3(0, 90, 0);
                        gameObject.transform.parent = speedCubeParent;
                    }
                }
            }
            // The next group starts where this one ended.
            total_x += x;
            total_y += y;
        }
        // The end parent sits at the final offset. Example: a last width of 12 puts the end piece
        // 9 from it and scales it by 30/12=2.5.
        _gridGroupObj = new GameObject("End");
        _gridGroupObj.transform.SetParent(this.transform, false);
        _gridGroupObj.transform.localPosition = new Vector3(total_x, 0, total_y);
        roadParents.Add(_gridGroupObj);
        GameObject endpoint = GameObject.Instantiate(objsDic["EndPoint"]);
        endpoint.transform.SetParent( _gridGroupObj.transform, false);
        endpoint.transform.localPosition = new Vector3(0,0,0);
        float endOffset = last_width * 0.75f;
        last_width *= 2.5f;
        // The end piece is pushed +z after an x run and -x after a -z run.
        if(lastDir == 0)
        {
            endpoint.transform.localScale = new Vector3(last_width/12, 1, last_width/12);
            endpoint.transform.localPosition = new Vector3(0, 0, endOffset);
        }
        else
        {
            endpoint.transform.localPosition = new Vector3(-endOffset, 0, 0);
            endpoint.transform.localScale = new Vector3(last_width / 12, 1, last_width / 12);
        }
        endpoint.SetActive(true);
        // Appended last so StarGame's finish calculation uses the end piece.
        roadObjs.Add(endpoint);
        // Both placers need the corner list and final lastDir from this pass.
        CreateMusicObj();
        Createbuilds();
    }
    /// <summary>
    /// Pairs corners into segments: 0 to 1 as a dir 0 run, then odd i as dir 1 runs and even i as
    /// dir 0 runs, matching a track whose first run is dir 0; the last corner pairs with the End
    /// object. Reads index 1, so it needs at least two corners.
    /// </summary>
    private void CreateMusicObj()
    {
        if ( roadCornerList == null || roadCornerList.Count == 0)
        {
            return;
        }
        musicEff.AddPointLeftDir0(roadCornerList[0].insidePoint + Vector3.forward * 5,
            roadCornerList[1].outsidePoint + 5 * Vector3.right + Vector3.forward * 5);
        musicEff.AddPointRightDir0(roadCornerList[0].outsidePoint - Vector3.forward * 5,
            roadCornerList[1].insidePoint - 5 * Vector3.right);
        for (int i = 1; i < roadCornerList.Count - 1; i++)
        {
            if (i % 2 == 1)
            {
                musicEff.AddPointLeftDir1(roadCornerList[i].outsidePoint + 5 * Vector3.right + Vector3.forward * 5,
                    roadCornerList[i + 1].insidePoint + 5 * Vector3.right + Vector3.forward * 5);
                musicEff.AddPointRightDir1(roadCornerList[i].insidePoint - 6 * Vector3.right - Vector3.forward * 6,
                    roadCornerList[i + 1].outsidePoint - 5*Vector3.right - Vector3.forward * 5);
            }
            else
            {
                musicEff.AddPointLeftDir0(roadCornerList[i].insidePoint + Vector3.forward * 5 + 5 * Vector3.right,
                    roadCornerList[i + 1].outsidePoint + 5 * Vector3.right + Vector3.forward * 5);
                musicEff.AddPointRightDir0(roadCornerList[i].outsidePoint - Vector3.forward * 5 - 6 * Vector3.right,
                    roadCornerList[i + 1].insidePoint - 5 * Vector3.right);
            }
        }

        if(lastDir == 0)
        {
            musicEff.AddPointLeftDir0(roadCornerList[roadCornerList.Count - 1].insidePoint + Vector3.forward * 5 + 5 * Vector3.right,
                _gridGroupObj.transform.position);
            musicEff.AddPointRightDir0(roadCornerList[roadCornerList.Count - 1].outsidePoint - Vector3.forward * 5 - 6 * Vector3.right,
                _gridGroupObj.transform.position);
        }        
        else
        {
            musicEff.AddPointLeftDir1(roadCornerList[roadCornerList.Count - 1].outsidePoint + 5 * Vector3.right + Vector3.forward * 5,
                _gridGroupObj.transform.position - Vector3.forward);
            musicEff.AddPointRightDir1(roadCornerList[roadCornerList.Count - 1].insidePoint - 6 * Vector3.right - Vector3.forward * 6,
                _gridGroupObj.transform.position);
        }
    }
    /// <summary>
    /// Same corner pairing and offsets as CreateMusicObj, fed to the building placer.
    /// </summary>
    void Createbuilds()
    {
        if (roadCornerList == null || roadCornerList.Count == 0)
        {
            return;
        }

        buildCreater.AddPointLeftDir0(roadCornerList[0].insidePoint + Vector3.forward * 5,
            roadCornerList[1].outsidePoint + 5 * Vector3.right + Vector3.forward * 5);
        buildCreater.AddPointRightDir0(roadCornerList[0].outsidePoint - Vector3.forward * 5,
            roadCornerList[1].insidePoint - 5 * Vector3.right);
        for (int i = 1; i < roadCornerList.Count - 1; i++)
        {
            if (i % 2 == 1)
            {
                buildCreater.AddPointLeftDir1(roadCornerList[i].outsidePoint + 5 * Vector3.right + Vector3.forward * 5,
                    roadCornerList[i + 1].insidePoint + 5 * Vector3.right + Vector3.forward * 5);
                buildCreater.AddPointRightDir1(roadCornerList[i].insidePoint - 6 * Vector3.right - Vector3.forward * 6,
                    roadCornerList[i + 1].outsidePoint - 5 * Vector3.right - Vector3.forward * 5);
            }
            else
            {
                buildCreater.AddPointLeftDir0(roadCornerList[i].insidePoint + Vector3.forward * 5 + 5 * Vector3.right,
                    roadCornerList[i + 1].outsidePoint + 5 * Vector3.right + Vector3.forward * 5);
                buildCreater.AddPointRightDir0(roadCornerList[i].outsidePoint - Vector3.forward * 5 - 6 * Vector3.right,
                    roadCornerList[i + 1].insidePoint - 5 * Vector3.right);
            }
        }

        if (lastDir == 0)
        {
            buildCreater.AddPointLeftDir0(
                roadCornerList[roadCornerList.Count - 1].insidePoint + Vector3.forward * 5 + 5 * Vector3.right,
                _gridGroupObj.transform.position);
            buildCreater.AddPointRightDir0(
                roadCornerList[roadCornerList.Count - 1].outsidePoint - Vector3.forward * 5 - 6 * Vector3.right,
                _gridGroupObj.transform.position);
        }
        else
        {
            buildCreater.AddPointLeftDir1(
                roadCornerList[roadCornerList.Count - 1].outsidePoint + 5 * Vector3.right + Vector3.forward * 5,
                _gridGroupObj.transform.position - Vector3.forward);
            buildCreater.AddPointRightDir1(
                roadCornerList[roadCornerList.Count - 1].insidePoint - 6 * Vector3.right - Vector3.forward * 6,
                _gridGroupObj.transform.position);
        }
    }

    /// <summary>
    /// Merges every eligible child mesh into this object's mesh and collider so the road is drawn
    /// as one mesh.
    /// </summary>
    void CombineMesh()
    {
        MeshFilter mf = GetComponent<MeshFilter>();

        if (mf.mesh != null)
        {
            Destroy(mf.mesh);
            mf.mesh = null;
        }

        // Includes this object's own MeshFilter; the name check below skips its previous combined
        // mesh.
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        Material[] mtr = new Material[meshFilters.Length];

        Matrix4x4 transformMatrix = transform.worldToLocalMatrix;

        for (int i = 0; i < meshFilters.Length; i++)
        {
            //跳过终点
            if (meshFilters[i].GetComponent<EndPoint>())
                continue;

            //跳过已经使用过的网格
            if (meshFilters[i].sharedMesh.name.Contains("Combined"))
            {
                continue;
            }


            MeshFilter meshFilter = meshFilters[i];
            MeshRenderer mr = meshFilters[i].GetComponent<MeshRenderer>();
            // Pieces with a BoxCollider or no renderer are left out and keep their own rendering;
            // skipped slots stay at the default CombineInstance.
            if (mr == null || meshFilters[i].GetComponent<BoxCollider>() != null)
                continue;
            combine[i].mesh = meshFilter.sharedMesh;

            //变换矩阵
            combine[i].transform = transformMatrix * meshFilter.transform.localToWorldMatrix;
            //不渲染
            mr.enabled = false;

            mtr[i] = mr.sharedMaterial;

        }

        //绑定mesh
        MeshFilter mfFinal = GetComponent<MeshFilter>();
        if (mfFinal.mesh != null)
        {
            DestroyImmediate(mfFinal.mesh);
        }


        Mesh combined = new Mesh();
        combined.name = "Combined";
        mfFinal.mesh = combined;
        // mergeSubMeshes is true, so the result is one submesh drawn with this object's material.
        combined.CombineMeshes(combine, true);

        //开启渲染
        MeshRenderer mrFinal = GetComponent<MeshRenderer>();
        mrFinal.enabled = true;

        MeshCollider mc = GetComponent<MeshCollider>();
        if (mc != null)
        {
            // The collider gets the same combined mesh as the renderer.
            mc.sharedMesh = combined;
        }

    }

    /// <summary>
    /// Stops the player flash, parks the crown under this object's parent, destroys every AI car
    /// and clears the music and building points.
    /// </summary>
    public void OnExit()
    {
        isCrown = false;
        StopCoroutine("MultiCarFlash");
        crownObj.transform.SetParent(transform.parent);
        crownObj.SetActive(false);
        multiCars.Clear();
        if (aiCarList.Count > 0)
        {
            for (int i =0; i< aiCarList.Count ; i++)
            {
                aiCarList[i].StopCarTurn();
                aiCarList[i].ClearDriftTrail();
               Destroy(aiCarList[i].gameObject);
            }
            aiCarList.Clear();
        }
        musicEff.ClearAll();
        buildCreater.ClearAll();
    }

    /// <summary>
    /// Disabling the object also removes all road pieces.
    /// </summary>
    private void OnDisable()
    {
        isCrown = false;
        DestroyRoads();
    }
}
