/*
 * Lays a grid of hex tiles over the top of a sphere and maps between tile objects, column/row
 * coordinates and flat array indices. A position becomes a coordinate by measuring its angle from
 * the sphere center below the map and dividing by the angle one tile spans, with odd columns
 * shifted half a row; PointFromMapCoord turns coordinates back into surface points. GenerateMap
 * must run before PostProcessMap: the first fills m_tiles from the tile objects' positions, and
 * the second reads m_tiles through GetTileNode to build each tile's neighbor dictionary. Static
 * helpers do modulo-six arithmetic on HexDirection values, and SlideEntity uses the neighbor
 * dictionaries to choose where a pushed entity lands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HexWorld : Singleton<HexWorld>
{

    /// <summary>
    /// m_verticalSpacing is twice m_hexInnerRadius, so the row angle from SphereVerticalAngle spans
    /// the same chord as one row step; m_horizontalSpacing is the column step.
    /// </summary>
    public const float m_hexInnerRadius = .8660254f;
    public const float m_horizontalSpacing = 1.5f;
    public const float m_verticalSpacing = 1.7320508f;

	[SerializeField]
	private GameObject m_waterPrefab;
	
    [SerializeField]
    private int m_mapWidth = 12;
    [SerializeField]
    private int m_mapHeight = 7;
    [SerializeField]
    private int m_mapRegionSize = 6; // this is in tiles wide/high

    /// <summary>
    /// A larger radius makes the surface flatter: each tile's angle is 2 * asin(half step /
    /// radius), so it shrinks as the radius grows.
    /// </summary>
    public float m_worldRadius = 25;
    public int m_victoryPoints = 15;

    // Map Attributes
    public Color fogColor = new Color(186.0f / 255.0f, 228.0f / 255.0f, 242.0f / 255.0f);
    public float fogDensity = .01f;
    public float fogStart = 9f;
    public float fogEnd = 50f;
    public Color ambientLight = new Color(109.0f / 255.0f, 152.0f / 255.0f, 183.0f / 255.0f);

    public int[] tileDistances = new int[0];

    public Rect shallowCameraBounds;
    public Rect steepCameraBounds;
    public Material skyboxMaterial;

    /// <summary>
    /// Stored row-major at x + y * width; slots with no tile stay null. Filled by GenerateMap and
    /// updated by ReplaceTile.
    /// </summary>
    private BaseTile[] m_tiles;
    private List<BaseTile> _hiddenTiles;
    private Transform m_tilesRoot;

    public HexWorld()
    {
    }

    public BaseTile this[int tileIndex]
    {
        // ElementAtOrDefault gives null for a negative or too-large index instead of throwing.
        get { return Tiles.ElementAtOrDefault(tileIndex); }
    }

    public void Awake()
    {
        // Registers the singleton first, then copies the fog, ambient and skybox fields into
        // RenderSettings so the inspector values apply when the scene loads.
        InitializeSingletonInstance(this);

        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = fogDensity;
        RenderSettings.fogStartDistance = fogStart;
        RenderSettings.fogEndDistance = fogEnd;
        RenderSettings.ambientLight = ambientLight;
        RenderSettings.skybox = skyboxMaterial;
    }

    public float GetWorldRadius()
    {
        return m_worldRadius;

    }

    public int GetTileIndex(Vector3 tilePosition)
    {
        int x, y;
        // Gives -1 when the position falls off the map, because PointToTilesIndex rejects
        // out-of-range coordinates.
        SpherePointToMapCoord(tilePosition, out x, out y);
        return PointToTilesIndex(x, y);
    }

    public string GetRegion(Vector3 position)
    {
        int x, y;
        SpherePointToMapCoord(position, out x, out y);

        // Integer division groups tiles into square blocks; with m_mapRegionSize 6, column 7 and
        // row 4 give regionX 1 and regionZ 0, returned as "0_1" with the row first.
        int regionX = x / m_mapRegionSize;
        int regionZ = y / m_mapRegionSize;

        return regionZ.ToString() + "_" + regionX.ToString();
    }

    /* 
     * Make sure when using these functions, we are using a world space positions not a local space position
     */
    public Vector3 GetWorldCenter()
    {
		// The sphere center sits one radius below the middle of the map, so the top of the sphere
		// touches y = 0 there; with the defaults 12 x 7 and radius 25 it is (9, -25, about 6.06).
		return new Vector3 ((m_mapWidth * .5f) * m_horizontalSpacing, -(m_worldRadius), (m_mapHeight * .5f) * m_verticalSpacing);
    }

    public Vector3 GetPointOnSurface(Vector3 pos)
    {
        // Projects any point along its direction from the center onto the sphere's surface.
        return GetWorldCenter() + ((pos - GetWorldCenter()).normalized * GetWorldRadius());
    }
    #region Map Size Calculation by sphere angles

    public float SphereVerticalAngle(int xPos)
    {
        // Angle subtended at the center by a chord of 2 * m_hexInnerRadius, one row step; with
        // radius 25 that is 2 * asin(0.0346), about 0.0693 radians.
        float a = Mathf.Asin(m_hexInnerRadius / m_worldRadius) * 2;
        return a;
    }

    public float SphereHorizontalAngle()
    {
        // Same chord formula for one column step of 1.5 units: with radius 25, 2 * asin(0.03) is
        // about 0.0600 radians.
        float a = Mathf.Asin((m_horizontalSpacing * .5f) / m_worldRadius) * 2;
        return a;
    }

    private Vector2 GetWorldOriginAngle()
    {
        float halfLat = SphereHorizontalAngle();
        float halfLng = SphereVerticalAngle(0);

        // Angles of column 0 and row 0, half the map's span to the negative side of straight up,
        // so the map is centered over the top of the sphere; with the defaults about (-0.360,
        // -0.243) radians.
        return new Vector2((m_mapWidth * .5f) * -halfLat, (m_mapHeight * .5f) * -halfLng);

    }

    public void WorldPointToMapCoord(Vector3 worldPoint, out int xPos, out int yPos)
    {
        // The coordinates come from the point after it has been snapped to its tile center, not
        // from the raw point.
        Vector3 worldSpherePoint = PointToWorldSphere(worldPoint);
        SpherePointToMapCoord(worldSpherePoint, out xPos, out yPos);
    }

    public void SpherePointToMapCoord(Vector3 tilePosition, out int xPos, out int yPos)
    {
        Vector3 center = GetWorldCenter();
        Vector3 centeredPos = tilePosition - center;
        centeredPos.Normalize();

        // Angles from straight up in the XY and ZY planes, taken from ratios to the y component;
        // these are the tangents that AnglesToUpVector rebuilds. The ratios treat the point as
        // lying above the center, with positive y.
        Vector2 finalAngles = new Vector2(Mathf.Atan(centeredPos.x / centeredPos.y), Mathf.Atan(centeredPos.z / centeredPos.y));

        float halfLat = SphereHorizontalAngle();

        Vector2 worldAngle = GetWorldOriginAngle();

        // Adding 0.5 before FloorToInt rounds to the nearest column. The sphere's top point gives
        // (0 + 6 * column angle) / column angle + 0.5 = 6.5, which is column 6 with the default
        // width 12.
        xPos = Mathf.FloorToInt((finalAngles.x - worldAngle.x) / halfLat + .5f);
        float halfLng = SphereVerticalAngle(xPos);
        // Odd columns sit half a row further along, so their half-row angle is subtracted before
        // rounding. This mirrors the offset that PointFromMapCoord adds.
        yPos = Mathf.FloorToInt(((finalAngles.y - worldAngle.y - ((xPos % 2 == 0) ? 0 : (halfLng * .5f))) / halfLng) + .5f);
    }

    private Vector3 AnglesToUpVector(float angleX, float angleY)
    {
        float cZ = Mathf.Tan(angleX);
        float cX = Mathf.Tan(angleY);
        // divisor is 1 / sqrt(tan² + tan² + 1), which makes (x, divisor, z) unit length while x/y
        // and z/y equal the two tangents. This undoes the Atan ratios of SpherePointToMapCoord.
        float divisor = Mathf.Sqrt(1 / ((cZ * cZ) + (cX * cX) + 1));

        float x = cZ * divisor;
        float z = cX * divisor;
        Vector3 value = new Vector3(x, divisor, z);
        value.Normalize();
        return value;
    }



    // this is the inverse of SpherePointToMapCoord 
    public Vector3 PointFromMapCoord(int xPos, int yPos)
    {
        Vector3 center = GetWorldCenter();

        float halfLat = SphereHorizontalAngle();
        float halfLng = SphereVerticalAngle(xPos);

        Vector2 worldAngle = GetWorldOriginAngle();

        float xAngle = xPos * halfLat + worldAngle.x;
        // Odd columns get the same half-row shift that SpherePointToMapCoord subtracts, so
        // coordinates survive a round trip.
        float yAngle = yPos * halfLng + worldAngle.y + ((xPos % 2 == 0) ? (0) : halfLng * .5f);

        // use spherical angles to define y vector
        Vector3 upVector = AnglesToUpVector(xAngle, yAngle);

        Vector3 finalPoint = center + (upVector * m_worldRadius);

        return finalPoint;

    }

    public Vector3 PointToWorldSphere(Vector3 point)
    {
        int xPos, yPos;
        SpherePointToMapCoord(point, out xPos, out yPos);
        // Rounding to the nearest tile and back snaps any point to the center of the tile it falls
        // in. Coordinates are not range-checked here, so this also works off the map.
        Vector3 returnPoint = PointFromMapCoord(xPos, yPos);
        return returnPoint;
    }

    #endregion

    public Quaternion RotationFromSpherePos(Vector3 spherePos, int hexAngle)
    {
        Vector3 center = GetWorldCenter();
        Vector3 centeredPoint = spherePos - center;
        centeredPoint.Normalize();

        // Each hexAngle step is one 60 degree face of the hex; 2 gives 120 degrees.
        float angleCorrectionY = hexAngle * 60;

		Quaternion correctionY = Quaternion.Euler(0, angleCorrectionY, 0);
        Quaternion baseRot = Quaternion.Euler(Mathf.Atan2(centeredPoint.z, centeredPoint.y) * Mathf.Rad2Deg, 0, -Mathf.Atan2(centeredPoint.x, centeredPoint.y) * Mathf.Rad2Deg);

        // correctionY is on the right, so its yaw is applied about the tile's own up axis before
        // baseRot tilts that axis away from the sphere center.
        return baseRot * correctionY;
    }

    public Vector2 AnglesFromSpherePos(Vector3 spherePos)
    {

        // cZ is the offset projected onto the XY plane and cX onto the YZ plane. Each is measured
        // from straight up and signed by which side of up it lies on.
        Vector3 cZ = spherePos - GetWorldCenter();
        cZ.z = 0;
        cZ.Normalize();

        Vector3 cX = spherePos - GetWorldCenter();
        cX.x = 0;
        cX.Normalize();

        Vector2 euler = (Vector2)Vector3.zero;

        float sign = 1;
        if (cZ.x < 0)
        {
            sign = -1;
        }

        float sign2 = 1;
        if (cX.z < 0)
        {
            sign2 = -1;
        }

        // Both angles are in degrees and negated. An offset of (1, 1, 0) gives cZ at 45 degrees
        // with positive x, so euler.x is -45, while cX points straight up and euler.y is 0.
        euler.x = -Vector3.Angle(Vector3.up, cZ) * sign;
        euler.y = -Vector3.Angle(Vector3.up, cX) * sign2;

        return euler;
    }

    public Vector3 SpherePosFromAngles(Quaternion rotationOffCenter)
    {
        // Rotates straight up by the given rotation and scales it to the radius, giving a surface
        // point; the identity rotation gives the sphere's top.
        Vector3 pos = Vector3.up;
        pos = rotationOffCenter * pos;
        pos *= m_worldRadius;

        return GetWorldCenter() + pos;
    }

    public int GetTileRotation(Vector3 spherePos, Quaternion quat)
    {
        Vector3 funkyCenter = GetWorldCenter();
        Vector3 centeredPoint = spherePos - funkyCenter;
        centeredPoint.Normalize();

        // Builds a tangent frame at the point: two cross products make world forward perpendicular
        // to the surface normal, and normalB is the tangent at right angles to it.
        Vector3 tanA = Vector3.forward;
        Vector3 normalB = Vector3.Cross(centeredPoint, tanA);
        normalB.Normalize();
        tanA = Vector3.Cross(normalB, centeredPoint);
        tanA.Normalize();

        Vector3 tanB = quat * tanA;
        tanB.Normalize();

        // Clamping keeps float error from pushing the dot product past 1 or -1, where Acos would
        // return NaN.
        float tanAngle = Mathf.Clamp(Vector3.Dot(tanA, tanB), -1, 1);
        float tanAngleRot = Mathf.Acos(tanAngle) * Mathf.Rad2Deg;

        // Acos only covers 0 to 180 degrees, so rotations toward the negative normalB side are
        // mirrored into 180 to 360 to tell the whole turn apart.
        if (Vector3.Dot(tanB, normalB) < 0)
        {
            tanAngleRot = 360 - tanAngleRot;
        }
        // Rounds to the nearest 60 degree slot: 100 degrees gives floor(1.67 + 0.5) = 2.
        int dirSlot = Mathf.FloorToInt((tanAngleRot / 60) + .5f);

        return dirSlot;
    }

    public void GenerateMap()
    {
        // Tiles are indexed by where they sit, not by hierarchy order. Every BaseTile under Tiles
        // is told its computed index, including -1 for tiles off the map. Only in-range tiles
        // enter m_tiles, and a later tile at the same index replaces an earlier one.
        m_tilesRoot = transform.FindChild("Tiles");

        m_tiles = new BaseTile[(m_mapWidth * m_mapHeight)];
        foreach (BaseTile child in m_tilesRoot.GetComponentsInChildren<BaseTile>())
        {
            int tileIndex = GetTileIndex(child.transform.position);
            child.EnsureTileIndex(tileIndex);
            if (tileIndex >= 0 && tileIndex < m_tiles.Length)
            {
                m_tiles[tileIndex] = child;
            }
        }
    }

    public void PostProcessMap()
    {
        int cols = this.MapWidth;
        int rows = this.MapHeight;

        // Object.Destroy is deferred to the end of the frame, so children stay in place during
        // this loop and childCount and GetChild indices remain valid.
        for (int i = 0; i < m_tilesRoot.childCount; i++)
        {
            GameObject outOfBounds = m_tilesRoot.GetChild(i).gameObject;
            if (outOfBounds.name.Contains("OutOfBounds"))
            {
                UnityEngine.Object.Destroy(outOfBounds);
            }
        }

        for (int x = 0; x < cols; x++)
        {
            for (int y = 0; y < rows; y++)
            {
                BaseTile node = GetTileNode(x, y);
                // The dictionary is rebuilt from scratch on each call, so neighbors from an
                // earlier run are discarded.
                node.Neighbors = new Dictionary<HexDirection, BaseTile>();

                foreach (HexDirection direction in Enum.GetValues(typeof(HexDirection)))
                {
                    // Offsets depend on the column's parity. Neighbors that would fall off the map
                    // come back null and are left out, so edge tiles have fewer entries and
                    // callers check with ContainsKey.
                    Vector2 neighborOffset = GetHexDirectionIndexOffset(direction, x);
                    BaseTile neighborNode = GetTileNode((int)(x + neighborOffset.x), (int)(y + neighborOffset.y));
                    if (neighborNode != null)
                    {
                        node.Neighbors[direction] = neighborNode;
                    }
                }
            }
        }
    }

    public void EditorRotateTileNode(BaseTile node)
    {
        // Turns the tile a sixth of a circle about its own up axis.
        node.transform.Rotate(Vector3.up, -60f);
    }

    public static Vector2 GetHexDirectionIndexOffset(HexDirection direction, int keyTileX)
    {
        Vector2 offset = Vector2.zero;

        // Odd columns sit half a row toward positive y, so an even column's diagonals reach rows y
        // - 1 and y and an odd column's reach rows y and y + 1. From (2, 3) NorthEast is (3, 2);
        // from (3, 2) it is (4, 2). Any other direction value returns (0, 0).
        if (keyTileX % 2 == 0)
        {
            switch (direction)
            {
                case HexDirection.North:
                    offset = new Vector2(0, -1);
                    break;
                case HexDirection.NorthEast:
                    offset = new Vector2(1, -1);
                    break;
                case HexDirection.SouthEast:
                    offset = new Vector2(1, 0);
                    break;
                case HexDirection.South:
                    offset = new Vector2(0, 1);
                    break;
                case HexDirection.SouthWest:
                    offset = new Vector2(-1, 0);
                    break;
                case HexDirection.NorthWest:
                    offset = new Vector2(-1, -1);
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (direction)
            {
                case HexDirection.North:
                    offset = new Vector2(0, -1);
                    break;
                case HexDirection.NorthEast:
                    offset = new Vector2(1, 0);
                    break;
                case HexDirection.SouthEast:
                    offset = new Vector2(1, 1);
                    break;
                case HexDirection.South:
                    offset = new Vector2(0, 1);
                    break;
                case HexDirection.SouthWest:
                    offset = new Vector2(-1, 1);
                    break;
                case HexDirection.NorthWest:
                    offset = new Vector2(-1, 0);
                    break;
                default:
                    break;
            }
        }

        return offset;
    }

    public static HexDirection GetOppositeDirection(HexDirection direction)
    {
        // Adds three steps, half a turn: value 4 becomes (4 + 3) % 6 = 1.
        return (HexDirection)(((byte)direction + 3) % 6);
    }

    public static HexDirection ShiftCounterClockwise(HexDirection direction)
    {
        // Counterclockwise steps the enum value up by one and clockwise steps it down by one; 5
        // shifted counterclockwise wraps to 0.
        return HexWorld.RotateDirection(direction, 1);
    }

    public static HexDirection ShiftClockwise(HexDirection direction)
    {
        return HexWorld.RotateDirection(direction, -1);
    }

    public static HexDirection RotateDirection(HexDirection direction, int steps)
    {
        // C# % keeps the sign of the left operand, so a negative sum yields -5 to -1 and gets 6
        // added. Value 0 with steps -1 gives -1, then 5.
        int temp = ((int)direction + steps) % 6;
        return (HexDirection)(temp < 0 ? temp + 6 : temp);
    }

    //Given a 2D tile index, return the 1D index
    private int PointToTilesIndex(int x, int y)
    {
        if (x >= 0 && x < m_mapWidth &&
            y >= 0 && y < m_mapHeight)
        {
            // Row-major: with width 12, (3, 2) is 3 + 2 * 12 = 27. -1 marks coordinates off the
            // map.
            return x + (y * m_mapWidth);
        }

        return -1;
    }

    //Given a 1D tile index, return the 2D index
    private Vector2 IndexToPoint(int index)
    {
        // Inverse of PointToTilesIndex: 27 with width 12 gives (3, 2). No range check is made.
        return new Vector2(index % m_mapWidth, index / m_mapWidth);
    }

    public HexDirection HexDirectionBetweenTiles(BaseTile source, BaseTile destination)
    {
        Vector3 diffVector = destination.transform.position - source.transform.position;
        diffVector.Normalize();

        float angle = 0;
        if (destination.transform.position.x > source.transform.position.x)
        {
            // The angle is measured from +Z and shifted by 30 degrees so each 60 degree sector is
            // centered on one direction. The x comparison picks the side because Vector3.Angle
            // only returns 0 to 180.
            angle = Vector3.Angle(new Vector3(0, 0, 1), diffVector) + 30;
        }
        else
        {
            angle = (360 - Vector3.Angle(new Vector3(0, 0, 1), diffVector)) + 30;
        }

        // A destination straight along +X gives 90 + 30 = 120, value 2. One straight along +Z
        // falls in the else branch: 360 + 30 = 390, and % 6 wraps 6 to 0.
        return (HexDirection)((int)(angle / 60) % 6);
    }

    public int HexDistance(BaseTile startTile, BaseTile goalTile)
    {
        Vector2 startPoint = IndexToPoint(startTile.TileIndex);
        Vector2 goalPoint = IndexToPoint(goalTile.TileIndex);

        // Shifting the row by (column + 1) / 2 lines the staggered columns up on a straight axis,
        // and the cube-distance formula then counts steps. From (0, 0) to (1, 0): xdif 1, ydif 0 +
        // 1 - 0 = 1, distance (1 + 1 + 0) / 2 = 1.
        int xdif = (int)goalPoint.x - (int)startPoint.x;
        int ydif = (int)goalPoint.y - (int)startPoint.y + ((int)goalPoint.x + 1) / 2 - ((int)startPoint.x + 1) / 2;

        return (System.Math.Abs(xdif) + System.Math.Abs(ydif) + System.Math.Abs(xdif - ydif)) / 2;
    }


    public BaseTile GetTileNode(int x, int y)
    {
        if (x < 0 || x >= m_mapWidth ||
            y < 0 || y >= m_mapHeight)
        {
            return null;
        }

        // Coordinates are range-checked first, so this returns null both off the map and for
        // in-map slots that hold no tile.
        return m_tiles[PointToTilesIndex(x, y)];
    }

    public T[] GetTilesWithComponent<T>() where T : BaseBehaviour<BaseTile>
    {
        // Searches every component under the Tiles root. The entity variant below differs only in
        // its generic constraint.
        return m_tilesRoot.GetComponentsInChildren<T>();
    }

    public T[] GetMapEntitesWithComponent<T>() where T : BaseBehaviour<BaseEntity>
    {
        return m_tilesRoot.GetComponentsInChildren<T>();
    }

    public List<BaseTile> GetTilesInRange(BaseTile centerTile, int range, bool includeCenter)
    {
        Vector2 centerPoint = HexWorld.Instance.IndexToPoint(centerTile.TileIndex);
        List<BaseTile> tilesInRange = new List<BaseTile>();
        // Scans a square window from center - (range + 1) to center + range on each axis and keeps
        // tiles whose HexDistance is within range. With range 1 around (5, 3), columns 3 to 6 and
        // rows 1 to 4 are tested. Cells off the map return null and are skipped.
        for (int x = (int)centerPoint.x - (range + 1); x < centerPoint.x + (range + 1); x++)
        {
            for (int y = (int)centerPoint.y - (range + 1); y < centerPoint.y + (range + 1); y++)
            {
                BaseTile tile = GetTileNode(x, y);
                // This is a reference comparison made before the null check, so a null cell never
                // matches a real center tile.
                if (tile == centerTile && !includeCenter)
                {
                    continue;
                }

                if (tile != null && HexDistance(tile, centerTile) <= range)
                {
                    tilesInRange.Add(tile);
                }
            }
        }

        return tilesInRange;
    }



    public BaseTile TileFromFieldCoord(Vector3 fieldCoord)
    {
        // Off-map positions give -1 and return null; an in-map slot with no tile also returns
        // null.
        int tileIndex = this.GetTileIndex(fieldCoord);
        if (tileIndex < 0 || tileIndex >= m_tiles.Length)
        {
            return null;
        }

        return m_tiles[tileIndex];
    }

    #region Hex Utilities

    public static HexDirection GetRandomHexDirection()
    {
        // The int overload of Random.Range excludes its upper bound, so this returns values 0 to 5.
        return (HexDirection)UnityEngine.Random.Range(0, 6);
    }

    public static BaseTile SlideEntity(BaseEntity target, HexDirection desiredDirection, int distance = 1, bool lookClockwiseFirst = true)
    {
        var source = target.Tile;
        var shiftLocations = new List<BaseTile>();
        var tile = source;
        // Walks up to distance steps in the desired direction while neighbors exist, so the walk
        // stops early at the map edge. With distance 0, only the side neighbors remain as
        // candidates.
        while (distance > 0 && tile.Neighbors.ContainsKey(desiredDirection))
        {
            shiftLocations.Add(tile.Neighbors[desiredDirection]);
            tile = tile.Neighbors[desiredDirection];
            distance--;
        }

        // We want the furthest options to be checked first!
        shiftLocations.Reverse();

        // Side candidates come after the straight-line tiles: the source's neighbors one step
        // clockwise and one step counterclockwise of the push, in the order lookClockwiseFirst
        // selects.
        if (!lookClockwiseFirst && source.Neighbors.ContainsKey(Util.GetNextCounterClockwise(desiredDirection)))
        {
            shiftLocations.Add(source.Neighbors[Util.GetNextCounterClockwise(desiredDirection)]);
        }

        if (source.Neighbors.ContainsKey(Util.GetNextClockwise(desiredDirection)))
        {
            shiftLocations.Add(source.Neighbors[Util.GetNextClockwise(desiredDirection)]);
        }

        if (lookClockwiseFirst && source.Neighbors.ContainsKey(Util.GetNextCounterClockwise(desiredDirection)))
        {
            shiftLocations.Add(source.Neighbors[Util.GetNextCounterClockwise(desiredDirection)]);
        }

        // Works on a copy so the entity's own pathfinding settings are left untouched while costs
        // and zone of control are switched off.
        var pathInfo = target.GetCopyOfPathfindingInfo();
        pathInfo.m_ignoreTerrainCost = true;
        pathInfo.m_ignoreZoneOfControl = true;

        // Candidates are tried in list order, and the first valid end tile whose path has more
        // than one entry is returned. If none qualifies, the result is null.
        foreach (var shiftLocation in shiftLocations)
        {
            if (shiftLocation.IsValidEndTile(pathInfo) == false)
            {
                continue;
            }

            pathInfo.m_movementRange = HexWorld.Instance.HexDistance(target.Tile, shiftLocation);

            var path = PathfindingUtil.FindPath(source, shiftLocation, pathInfo);
            if (path.Count > 1)
            {
                return shiftLocation;
            }
        }

        return null;
    }

    #endregion



    public int MapHeight { get { return m_mapHeight; } }
    public int MapWidth { get { return m_mapWidth; } }

    public BaseTile[] Tiles { get { return m_tiles; } }
    public float HexCenterDistance { get { return m_verticalSpacing; } }

    public static HexWorld GetWorldInEditMode()
    {
        // Finds the map by object name and builds its tiles and neighbors on demand when the tile
        // array is still empty.
        GameObject worldObj = GameObject.Find("Map");
        if (worldObj != null)
        {
            HexWorld world = worldObj.GetComponent<HexWorld>();
            if (world.Tiles == null || world.Tiles.Length == 0)
            {
                world.GenerateMap();
                world.PostProcessMap();
            }
            return world;
        }
        return null;
    }

    public static Vector3 GetCorrectFinalFacing(HexDirection direction, bool allowVerticalFacing, int teamIndex)
    {
        // North, or value 0: with allowVerticalFacing the facing is a full row step along z.
        // Otherwise it turns sideways by team parity, so teamIndex 1 facing North gets (-1.5, 0,
        // about 0.866).
        if (direction == HexDirection.North || (byte)direction == 0)
        {
            if (allowVerticalFacing)
            {
                return new Vector3(0, 0, m_verticalSpacing * (direction == HexDirection.North ? 1 : -1));
            }

            return new Vector3(m_horizontalSpacing * (teamIndex % 2 == 0 ? 1 : -1), 0, m_verticalSpacing * (direction == HexDirection.North ? 1 : -1) * .5f);
        }
        else
        {
            // Diagonals get a column step in x, negative for the east directions, and half a row
            // step in z: NorthEast gives (-1.5, 0, about 0.866).
            return new Vector3(m_horizontalSpacing * (direction == HexDirection.NorthEast || direction == HexDirection.SouthEast ? -1 : 1), 0, m_verticalSpacing * (direction == HexDirection.NorthEast || direction == HexDirection.NorthWest ? 1 : -1) * .5f);
        }
    }

    /// <param name="tileIndex">Index into the Tiles</param>
    /// <param name="replacementPrefab">A tile prefab to replace the BaseTile with</param>
    public void ReplaceTile( int tileIndex, BaseTile replacementPrefab )
    {
        if( tileIndex >= 0 && tileIndex < Tiles.Length)
        {
			GameObject prefab = null;
			// A null prefab falls back to the water tile.
			if(replacementPrefab == null)
				prefab = m_waterPrefab;
			else
				prefab = replacementPrefab.gameObject;

			BaseTile originalTile = Tiles[ tileIndex ];
			// The replacement is set upright on the sphere with hex angle 0, so the original
			// tile's yaw is not carried over.
			Quaternion worldAngle = RotationFromSpherePos( originalTile.transform.position, 0  );

			GameObject newTile = Instantiate( prefab, originalTile.transform.position, worldAngle ) as GameObject;
            newTile.transform.parent = originalTile.transform.parent;
            Tiles[ tileIndex ] = newTile.GetComponent<BaseTile>();

            // Detaching before the deferred Destroy removes the old tile from its parent's
            // children at once. Child counts and searches under that parent later in the frame
            // then no longer see it.
            originalTile.transform.parent = null;
            Destroy(originalTile.gameObject);
        }
        else
        {
            Debug.LogError("Error, invalid tile index: " + tileIndex);
        }
    }
}
