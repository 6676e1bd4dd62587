/*
 * Builds and drives one equip area of a grid-based equipment layout: it turns a 2D array of
 * GridState cells into tile images under gridParent, then recolors those tiles to preview where
 * something could go and restores them afterwards. Setup must run first, because it fills gridDict
 * (axis to tile image) and originState (a copy of the input states), which every other public
 * method reads. Tiles are keyed by GridAxis and placed 65 units apart from a per-side shifted
 * parent, and a side tag is sized and placed under the tiles. Queries return the world position or
 * axis of the equippable tile closest to a given point.
 */
using System.Collections.Generic;
using System.Linq;
using Mech.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquippableGrids : MonoBehaviour
{
    /// <summary>
    /// Number of columns (first array dimension) from the last Setup that received a non-null
    /// array; hidden from the Inspector because Setup overwrites it.
    /// </summary>
    [HideInInspector]
    public int GridRowCount = 0;

    [SerializeField]
    private Color gridFrameColor = Color.white;
    [SerializeField]
    private EquipSide side;
    [SerializeField, Range(0, 1)]
    private float offsetPivotX = 0.5f;
    [SerializeField, Range(0, 1)]
    private float offsetPivotY = 0.5f;
    [SerializeField]
    private GameObject gridPrefab;
    [SerializeField]
    private RectTransform gridParent;
    [SerializeField]
    private RectTransform sideTag;
    [SerializeField]
    private BoxCollider2D boxCollider2D;

    private RectTransform areaRect;
    private Image tagImage;
    /// <summary>
    /// Holds only cells that got a tile, so a missing key means the cell was NotExist or outside
    /// the array.
    /// </summary>
    private Dictionary<GridAxis, Image> gridDict;
    private List<Image> imageList;
    /// <summary>
    /// Copy of the states passed to Setup, used by HideEquippable to undo preview colors.
    /// </summary>
    private GridState[,] originState;
    /// <summary>
    /// Vector3.one marks the parent position as not yet recorded, so Setup records it only on its
    /// first call.
    /// </summary>
    private Vector3 originParentPos = Vector3.one;
    private Vector3 offsetPos;
    /// <summary>
    /// Tiles are 68 wide but placed 65 apart, so neighbours overlap by 3, which the tag width in
    /// CheckTagSize subtracts.
    /// </summary>
    private int unit = 65;

    private Color defaultColor = new Color(0, 0, 0, 0.5f);
    private Color canUseColor = new Color(0, 1, 0, 0.5f);

    /// <summary>
    /// Rebuilds the area from scratch on every call: old tiles are destroyed and the parent is
    /// moved back before the new array is sized, shifted and filled.
    /// </summary>
    public void Setup(GridState[,] gridState)
    {
        if (gridDict == null)
        {
            gridDict = new Dictionary<GridAxis, Image>();
        }
        if (originParentPos == Vector3.one)
        {
            originParentPos = gridParent.localPosition;
        }

        if (tagImage == null)
        {
            tagImage = sideTag.GetComponentInChildren<Image>();
            tagImage.color = gridFrameColor;
        }

        // The tag stays hidden unless CheckTagSize runs at the end, so null or zero-sized input
        // leaves it hidden.
        sideTag.gameObject.SetActive(false);

        // Resetting the parent here keeps the per-side shift below from piling up across repeated
        // Setup calls.
        ClearGridDict();



        // A null array ends here with no tiles, while originState and GridRowCount keep their
        // earlier values.
        if (gridState == null)
        {
            return;
        }

        if (areaRect == null)
        {
            areaRect = (RectTransform)transform;
        }

        originState = new GridState[gridState.GetLength(0), gridState.GetLength(1)];

        for (int i = 0; i < gridState.GetLength(0); i++)
        {
            for (int j = 0; j < gridState.GetLength(1); j++)
            {
                originState[i, j] = gridState[i, j];
            }
        }

        int xLength = gridState.GetLength(0);
        int yLength = gridState.GetLength(1);

        GridRowCount = xLength;

        float widthPerGrid = 68;
        // Only the width follows the column count; for 3 columns it becomes 3 * 68 = 204 and the
        // height is kept.
        Vector2 size = new Vector2(gridState.GetLength(0) * widthPerGrid, areaRect.sizeDelta.y);
        areaRect.sizeDelta = size;

        if (boxCollider2D != null)
        {
            boxCollider2D.size = areaRect.sizeDelta;
            // The collider is centred on the rect whatever its pivot, then pushed half a tile (34)
            // up and right; with pivot 0.5 the offset is (34, 34).
            boxCollider2D.offset =
                    new Vector2((0.5f - areaRect.pivot.x) * boxCollider2D.size.x + widthPerGrid * 0.5f,
                                (0.5f - areaRect.pivot.y) * boxCollider2D.size.y + widthPerGrid * 0.5f);
        }

        // Zero columns or rows still resize the rect and collider but create no tiles and no tag.
        if (xLength == 0)
        {
            return;
        }
        if (yLength == 0)
        {
            return;
        }

        // Left areas grow leftwards and downwards: with 3 columns and 2 rows the parent moves 65 *
        // 2 = 130 left and 65 down; Back is not moved; other sides only move down.
        if (side == EquipSide.Left)
        {
            gridParent.localPosition = new Vector3(gridParent.localPosition.x - unit * (xLength - 1),
                                                   gridParent.localPosition.y - (unit * (yLength - 1)),
                                                   gridParent.localPosition.z);
        }
        else if (side == EquipSide.Back)
        {
        }
        else
        {
            gridParent.localPosition = new Vector3(gridParent.localPosition.x,
                                                   gridParent.localPosition.y - (unit * (yLength - 1)),
                                                   gridParent.localPosition.z);
        }

        // With both pivots at 0.5 this is (34, 34), so tile (x, y) sits at (x * 65 + 34, y * 65 +
        // 34) in parent space.
        offsetPos = new Vector3(widthPerGrid * (1 - offsetPivotX), widthPerGrid * (1 - offsetPivotY), 0f);
        Image tImage = null;
        for (int x = 0; x < xLength; x++)
        {
            for (int y = 0; y < yLength; y++)
            {
                if (gridState[x, y] != GridState.NotExist)
                {
                    GameObject g = GameObject.Instantiate(gridPrefab, gridParent);
                    g.transform.localScale = Vector3.one;
                    g.transform.localPosition = new Vector3(x * unit, y * unit, 0f) + offsetPos;
                    tImage = g.GetComponent<Image>();
                    // Passing true shows PendingToUse cells in the neutral color while nothing is
                    // being previewed.
                    SetGridState(tImage, gridState[x, y], true);
                    var axis = new GridAxis(x, y);
                    gridDict.Add(axis, tImage);

                    // The prefab's first child is taken as the frame and gets the frame color.
                    tImage = g.transform.GetChild(0).GetComponent<Image>();
                    tImage.color = gridFrameColor;
                }
            }
        }
        CheckTagSize(xLength, yLength);
    }

    /// <summary>
    /// Recolors existing tiles from the preview array with PendingToUse highlighted; cells without
    /// a tile are skipped, and a null object or an empty equippable list leaves colors untouched.
    /// </summary>
    public void ShowEquippable(PotentialEquippableGrids grids)
    {
        if (grids == null)
        {
            return;
        }
        if (grids.EquippableGrids.Count <= 0)
        {
            return;
        }
        for (int x = 0; x < grids.PreviewGrids.GetLength(0); x++)
        {
            for (int y = 0; y < grids.PreviewGrids.GetLength(1); y++)
            {
                var axis = new GridAxis(x, y);
                if (gridDict.ContainsKey(axis))
                {
                    SetGridState(gridDict[axis], grids.PreviewGrids[x, y], false);
                }
            }
        }
    }

    /// <summary>
    /// Puts every tile back to the color of its state from Setup, clearing any preview highlight.
    /// </summary>
    public void HideEquippable()
    {
        foreach (var item in gridDict)
        {
            SetGridState(item.Value, originState[item.Key.X, item.Key.Y], true);
        }
    }

    public Transform GetGridTransformByGridAxis(GridAxis axis)
    {
        if (gridDict.ContainsKey(axis))
        {
            return gridDict[axis].transform;
        }
        return null;
    }

    public Vector3 GetEquippedPositionByGridAxis(GridAxis axis)
    {
        var t = GetGridTransformByGridAxis(axis);
        if (t != null)
        {
            return t.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns Vector3.zero when the input is null or no tile matches an equippable axis, so
    /// callers cannot tell that apart from a real tile at the origin.
    /// </summary>
    public Vector3 GetShortestGridPos(PotentialEquippableGrids grids, Vector3 pos)
    {
        if (grids == null)
        {
            return Vector3.zero;
        }
        if (grids.EquippableGrids == null)
        {
            return Vector3.zero;
        }
        imageList = SortGridListByPoint(grids, pos);

        if (imageList.Count <= 0)
        {
            return Vector3.zero;
        }

        return imageList[0].transform.position;
    }

    /// <summary>
    /// Finds the nearest equippable tile, then scans the array for the axis whose image is that
    /// tile; (-1, -1) means no match.
    /// </summary>
    public GridAxis GetShortestGridAxis(PotentialEquippableGrids grids, Vector3 pos)
    {
        imageList = SortGridListByPoint(grids, pos);

        if (imageList.Count <= 0)
        {
            return new GridAxis(-1, -1);
        }

        var nearestImage = imageList[0];
        for (int x = 0; x < originState.GetLength(0); x++)
        {
            for (int y = 0; y < originState.GetLength(1); y++)
            {
                var axis = new GridAxis(x, y);
                if (gridDict.ContainsKey(axis))
                {
                    if (gridDict[axis] == nearestImage)
                    {
                        return axis;
                    }
                }
            }
        }

        return new GridAxis(-1, -1);
    }

    /// <summary>
    /// Places column index at index * 65 plus the half-tile offset in parent space and returns its
    /// world X.
    /// </summary>
    public float GetGridWorldPosX(int index)
    {
        return gridParent.TransformPoint(index * unit + offsetPos.x, gridParent.localPosition.y, gridParent.localPosition.z).x;
    }

    /// <summary>
    /// Keeps only tiles whose axis is in the equippable list and orders them by world distance to
    /// the point, nearest first; the result is also stored in imageList.
    /// </summary>
    private List<Image> SortGridListByPoint(PotentialEquippableGrids grids, Vector3 point)
    {
        var subList = gridDict.Where(x => grids.EquippableGrids.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
        imageList = subList.Values.ToList();
        imageList = imageList.OrderBy(o => (Vector3.Distance(o.transform.position, point))).ToList();
        return imageList;
    }

    private void ClearGridDict()
    {
        foreach (var item in gridDict)
        {
            Destroy(item.Value.gameObject);
        }
        gridDict.Clear();
        gridParent.localPosition = originParentPos;
    }

    /// <summary>
    /// NotExist hides the tile; every other state shows it, and only PendingToUse with
    /// ignorePendingToUse false gets the green highlight. Other values leave the color unchanged.
    /// </summary>
    private void SetGridState(Image image, GridState state, bool ignorePendingToUse = false)
    {
        if (state == GridState.NotExist)
        {
            image.gameObject.SetActive(false);
            return;
        }
        else if (!image.gameObject.activeInHierarchy)
        {
            image.gameObject.SetActive(true);
        }

        if (state == GridState.Using)
        {
            image.color = defaultColor;
        }
        else if (state == GridState.Active)
        {
            image.color = defaultColor;
        }
        else if (state == GridState.PendingToUse)
        {
            if (ignorePendingToUse)
            {
                image.color = defaultColor;
            }
            else
            {
                image.color = canUseColor;
            }
        }
    }

    /// <summary>
    /// Moves the tag half a tile (34) below and left of the first tile for Left, Right and Front;
    /// for Back it goes above the top row instead.
    /// </summary>
    private void CheckTagSize(int xLength, int yLength)
    {
        float rectOffset = 34;
        if (side == EquipSide.Left || side == EquipSide.Right || side == EquipSide.Front)
        {
            Vector3 pos = gridParent.TransformPoint(offsetPos.x - rectOffset, offsetPos.y - rectOffset, 0);
            sideTag.transform.position = pos;
            // Width counts the 3-unit overlaps: 3 columns give 3 * 68 - 2 * 3 = 198.
            int width = xLength * 68 - (xLength - 1) * 3;
            sideTag.sizeDelta = new Vector2(width, sideTag.sizeDelta.y);
        }
        else if (side == EquipSide.Back)
        {
            // Places the tag above the highest row plus its own height, e.g. with 2 rows it starts
            // 65 + 34 units above the first tile's center plus the tag height.
            Vector3 pos = gridParent.TransformPoint(offsetPos.x - rectOffset, offsetPos.y + (yLength - 1) * unit + rectOffset + sideTag.sizeDelta.y, 0);
            sideTag.transform.position = pos;
            int width = xLength * 68 - (xLength - 1) * 3;
            sideTag.sizeDelta = new Vector2(width, sideTag.sizeDelta.y);
        }
        sideTag.gameObject.SetActive(true);
    }


}
