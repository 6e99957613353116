/*
 * Builds a stage from a grid of cell codes. Release builds load StageData through
 * StageData.createFromJSON; debug builds download it in a coroutine. Both hand it to Create, which
 * puts each row one world unit apart from a screen-derived top and spawns a prefab for each cell
 * code at (column, row). During that pass it records the player start, the mouse count and the
 * first rocket's height and airplane's width. It then passes the start and camera limit to
 * GameController and places walls and obstacle repeaters sized from the player's wall collider and
 * the camera width.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Nyancopter
{
    public class Stage : MonoBehaviour
    {
        public GameObject StartGoalPrefab;
        public GameObject BlockForestPrefab;
        public GameObject BlockSnowPrefab;
        public GameObject BlockVolcanoPrefab;
        public GameObject MousePrefab;
        public GameObject RocketPrefab;
        public GameObject AirplanePrefab;
        public GameObject ObstacleRepeaterPrefab;
        public GameObject WallPrefab;
        public GameObject VolcanoPrefab;
        public GameObject PropellerPrefab;
        public GameObject CranePrefab;
        public GameObject CavePrefab;
        public GameObject Tree1Prefab;
        public GameObject Tree2Prefab;
        public GameObject BlackBackgroundPrefab;
        public GameObject GoalArrow;

        /// <summary>
        /// Found in Start before Create runs; Create assigns GoalArrow on it and calls its setup
        /// methods, so it must already be set.
        /// </summary>
        private GameController controller;

        /// <summary>
        /// Taken from the StartGoal cell. If the grid has several, the last one scanned wins; if it
        /// has none, this stays (0,0).
        /// </summary>
        private Vector2 playerStartPosition;
        /// <summary>
        /// Reset in Start, incremented once per Mouse cell, then passed to SetupMouseCount.
        /// </summary>
        private int totalMouse;
        /// <summary>
        /// Computed after the grid pass and passed to SetupPlayer as the camera's highest y.
        /// </summary>
        private float limitTopCameraPositionY;
        /// <summary>
        /// Flag and size come from the first rocket or airplane only; after the grid pass they
        /// decide whether an obstacle repeater is placed and where.
        /// </summary>
        private bool existRocket;
        private float heightRocket;
        private bool existAirplane;
        private float widthAirplane;

        void Start()
        {
            controller = GameController.FindGameController();

            totalMouse = 0;
            // Debug.isDebugBuild is true in the editor and in development builds; those fetch the
            // stage over the network instead of loading the packaged JSON.
            if(Debug.isDebugBuild)
            {
                StartCoroutine(CreateDebug());
            }else{
                StageData stageData = StageData.createFromJSON(GameManager.Instance.PlayFieldStage, GameManager.Instance.PlayStageNumber);
                Create(stageData);
            }
        }

        IEnumerator CreateDebug()
        {
            // For a field that matches no case this stays empty, and the URL gets an empty folder
            // segment.
            string field = string.Empty;
            int stageNumber = GameManager.Instance.PlayStageNumber;
            switch (GameManager.Instance.PlayFieldStage)
            {
            case FieldStage.Forest:
                field = "forest";
                break;
            case FieldStage.Snow:
                field = "snow";
                break;
            case FieldStage.Volcano:
                field = "volcano";
                break;
            }

            // The timestamp query makes each request URL different, so a response cached for an
            // earlier URL is not reused.
            string timestamp = System.DateTime.Now.ToString("yyyyMMddHHmmssff");
            string url = string.Format("https://stages.example/test-stage/{0}/{1}.json?{2}", field, stageNumber, timestamp);
            WWW www = new WWW(url);
            yield return www;

            StageData stageData = LitJson.JsonMapper.ToObject<StageData>(www.text);
            // Reverses the row order before Create, so the first JSON row gets the highest index
            // and therefore the largest y.
            stageData.data.Reverse();
            Create(stageData);
        }

        void Create(StageData stageData)
        {
            // マップの縦の長さ
            float rate = NativePlugin.GetScreenResolution(); // 解像度を取ってくる
            // Only the y of this converted screen point is used, as the world y of row 0; with
            // rate 2 the screen point is (1, 100).
            Vector2 oneWorldPoint = Camera.main.ScreenToWorldPoint(new Vector2(1, rate * 50f));
            float worldTop = oneWorldPoint.y;

            //BG
            GameObject blackBg = Instantiate(BlackBackgroundPrefab);
            // Scaled to 30 by worldTop in local units, so its height follows the same top value
            // the rows start from.
            blackBg.GetComponent<Transform>().localScale = new Vector2(30, worldTop);

            // Stays null for a field that matches no case; Instantiate then throws on the first
            // Block cell.
            GameObject blockPrefab = null;
            int playStageNum = GameManager.Instance.PlayStageNumber;
            switch (GameManager.Instance.PlayFieldStage)
            {
            case FieldStage.Forest:
                blockPrefab = BlockForestPrefab;
                break;
            case FieldStage.Snow:
                blockPrefab = BlockSnowPrefab;
                break;
            case FieldStage.Volcano:
                blockPrefab = BlockVolcanoPrefab;
                break;
            }
            for (int i = 0; i < stageData.data.Count; i++)
            {
                List<int> list = stageData.data[i];

                // Rows are one world unit apart: with worldTop 0.4, row 0 sits at y 0.4 and row 3
                // at y 3.4. Columns use j directly as x.
                float yPos = worldTop + i;

                for (int j = 0; j < list.Count; j++)
                {
                    // Each cell value is cast to StageDataType; a value that matches no case
                    // spawns nothing.
                    StageDataType dataType = (StageDataType)list[j];
                    switch (dataType)
                    {
                    case StageDataType.StartGoal:
                        GameObject startGoal = Instantiate(StartGoalPrefab);
                        startGoal.transform.position = new Vector2(j, yPos);
                        startGoal.transform.parent = this.transform;

                        float height = startGoal.GetComponent<SpriteRenderer>().bounds.size.y;
                        float width = startGoal.transform.position.x + startGoal.GetComponent<SpriteRenderer>().bounds.size.x * 0.5f;
                        // x is the cell's x plus half the sprite width and y is its y plus the
                        // full sprite height; at column 2 with a 1 by 0.5 sprite this is (2.5,
                        // yPos + 0.5).
                        playerStartPosition = new Vector2(width, startGoal.transform.position.y + height);

                        GameObject goalArrow = Instantiate(GoalArrow);
                        // Created inactive, two units above the start/goal row and centred like
                        // the player start; the controller keeps the reference.
                        goalArrow.SetActive(false);
                        goalArrow.transform.position = new Vector2(j + startGoal.GetComponent<SpriteRenderer>().bounds.size.x * 0.5f, yPos + 2f);
                        goalArrow.transform.parent = this.transform;
                        controller.GoalArrow = goalArrow;

                        break;

                    case StageDataType.Block:
                        GameObject block = Instantiate(blockPrefab);
                        block.transform.position = new Vector2(j, yPos);
                        block.transform.parent = this.transform;
                        // Edge blocks get two extra copies outside the grid: column 0 adds x -1
                        // and -2, and the last column adds j+1 and j+2. Because of else-if, a row
                        // with only one cell extends only to the left.
                        if (j == 0)
                        {
                            GameObject block2 = Instantiate(blockPrefab);
                            block2.transform.position = new Vector2(-1, yPos);
                            block2.transform.parent = this.transform;

                            GameObject block3 = Instantiate(blockPrefab);
                            block3.transform.position = new Vector2(-2, yPos);
                            block3.transform.parent = this.transform;
                        }
                        else if (j == list.Count - 1)
                        {
                            GameObject block2 = Instantiate(blockPrefab);
                            block2.transform.position = new Vector2(j + 1, yPos);
                            block2.transform.parent = this.transform;

                            GameObject block3 = Instantiate(blockPrefab);
                            block3.transform.position = new Vector2(j + 2, yPos);
                            block3.transform.parent = this.transform;
                        }
                        break;

                    case StageDataType.Mouse:
                        GameObject mouse = Instantiate(MousePrefab);
                        mouse.transform.position = new Vector2(j, yPos);
                        mouse.transform.parent = this.transform;
                        totalMouse += 1;
                        break;

                    case StageDataType.Rocket:
                        GameObject rocket = Instantiate(RocketPrefab);
                        rocket.transform.position = new Vector2(j, yPos);
                        rocket.transform.parent = this.transform;
                        if (!existRocket)
                        {
                            existRocket = true;
                            // Only the first rocket's sprite height is kept; later rockets do not
                            // change it.
                            heightRocket = rocket.GetComponent<SpriteRenderer>().bounds.size.y;
                        }
                        break;

                    case StageDataType.Airplane:
                        GameObject airplane = Instantiate(AirplanePrefab);
                        airplane.transform.position = new Vector2(j, yPos);
                        airplane.transform.parent = this.transform;
                        if (!existAirplane)
                        {
                            existAirplane = true;
                            widthAirplane = airplane.GetComponent<SpriteRenderer>().bounds.size.x;
                        }
                        break;

                    case StageDataType.Volcano:
                        GameObject volcano = Instantiate(VolcanoPrefab);
                        volcano.transform.position = new Vector2(j, yPos);
                        volcano.transform.parent = this.transform;
                        break;

                    case StageDataType.Propeller:
                        GameObject propeller = Instantiate(PropellerPrefab);
                        propeller.transform.position = new Vector2(j, yPos);
                        propeller.transform.parent = this.transform;
                        break;

                    case StageDataType.Crane:
                        GameObject crane = Instantiate(CranePrefab);
                        crane.transform.position = new Vector2(j, yPos);
                        crane.transform.parent = this.transform;
                        break;

                    case StageDataType.Cave:
                        GameObject cave = Instantiate(CavePrefab);
                        cave.transform.position = new Vector2(j, yPos);
                        cave.transform.parent = this.transform;
                        break;

                    case StageDataType.Tree1:
                        GameObject tree1 = Instantiate(Tree1Prefab);
                        tree1.transform.position = new Vector2(j, yPos);
                        tree1.transform.parent = this.transform;
                        break;

                    case StageDataType.Tree2:
                        GameObject tree2 = Instantiate(Tree2Prefab);
                        tree2.transform.position = new Vector2(j, yPos);
                        tree2.transform.parent = this.transform;
                        break;
                    }
                }
            }

            // The y just past the last row; 20 rows with worldTop 0.4 give 20.4.
            float worldBottom = stageData.data.Count + worldTop;

            // カメラの移動量の上限を求める
            float _limitTop = worldBottom;
            // orthographicSize is half the view height. If the stage is shorter than one screen,
            // the camera limit is orthographicSize and the top edge rises to a full screen: with
            // size 5 and worldBottom 8, the limit is 5 and _limitTop is 10. Otherwise, with
            // worldBottom 20.4, the limit is 15.4, which puts the view's top at 20.4.
            if (worldBottom < Camera.main.orthographicSize * 2)
            {
                // 画面の高さよりも短い場合に中断されるのを防ぐ
                limitTopCameraPositionY = Camera.main.orthographicSize;
                _limitTop = Camera.main.orthographicSize * 2;
            }
            else
            {
                limitTopCameraPositionY = worldBottom - Camera.main.orthographicSize;
            }

            // Must follow the grid pass, because playerStartPosition and totalMouse are known only
            // once every cell has been read.
            controller.SetupPlayer(playerStartPosition, limitTopCameraPositionY);
            controller.SetupMouseCount(totalMouse);

            // The full visible width in world units. For example, size 5 and aspect 0.5625 give
            // 5.625.
            float worldScreenWidth = Camera.main.orthographicSize * 2 * Camera.main.aspect;
            // Uses controller.Player after SetupPlayer; the bounds of its WallCollider child, in
            // world units, set every wall margin below.
            BoxCollider2D playerCollider = controller.Player.transform.FindChild("WallCollider").GetComponent<BoxCollider2D>();//壁Collider呼んでくる.

            //top wall
            GameObject wallU = Instantiate(WallPrefab);
            // With a collider 0.8 by 0.6, _limitTop 20.4 and screen width 5.625, the top wall sits
            // at (-0.8, 21.0) with x scale 3.6125.
            wallU.transform.position = new Vector2(-playerCollider.bounds.size.x, _limitTop + playerCollider.bounds.size.y);
            wallU.transform.localScale = new Vector2(worldScreenWidth / 2 + playerCollider.bounds.size.x, 1);
            wallU.transform.parent = this.transform;

            //left wall
            GameObject wallL = Instantiate(WallPrefab);
            float wallLWidth = wallL.GetComponent<SpriteRenderer>().bounds.size.x;
            // Placed a collider width plus its own sprite width to the left of x 0; its y scale is
            // half of _limitTop plus half the collider height.
            wallL.transform.position = new Vector2(-playerCollider.bounds.size.x - wallLWidth, 0);
            wallL.transform.localScale = new Vector2(1, _limitTop / 2 + playerCollider.bounds.size.y / 2);
            wallL.transform.parent = this.transform;

            //right wall
            GameObject wallR = Instantiate(WallPrefab);
            // The right wall sits a collider width beyond the visible width, so its x follows the
            // camera aspect.
            wallR.transform.position = new Vector2(worldScreenWidth + playerCollider.bounds.size.x, 0);
            wallR.transform.localScale = new Vector2(1, _limitTop / 2 + playerCollider.bounds.size.y / 2);
            wallR.transform.parent = this.transform;

            // Added only if at least one rocket exists: one repeater sits above the top edge by
            // its own height plus the first rocket's height.
            if (existRocket)
            {
                GameObject obstacleRepeater = Instantiate(ObstacleRepeaterPrefab);
                float height = obstacleRepeater.GetComponent<SpriteRenderer>().bounds.size.y;
                obstacleRepeater.transform.position = new Vector2(0.0f, _limitTop + height + heightRocket);
                obstacleRepeater.transform.localScale = new Vector2(worldScreenWidth / 2, 1.0f);
                obstacleRepeater.transform.parent = this.transform;
            }

            // Added only if at least one airplane exists: one repeater sits left of x 0 by its own
            // width plus the first airplane's width, with y scale half of _limitTop.
            if (existAirplane)
            {
                GameObject obstacleRepeater = Instantiate(ObstacleRepeaterPrefab);
                float width = obstacleRepeater.GetComponent<SpriteRenderer>().bounds.size.x;
                obstacleRepeater.transform.position = new Vector2(-width - widthAirplane, 0.0f);
                obstacleRepeater.transform.localScale = new Vector2(1.0f, _limitTop / 2.0f);
                obstacleRepeater.transform.parent = this.transform;
            }
        }
    }
}
