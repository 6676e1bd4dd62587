/*
 * Places mech parts on the mech's arm anchor transforms and turns a part's grid coordinates into
 * local positions at 2 units per cell. Each AttachTo method first parents the part under an anchor
 * with unit scale and no rotation, then sets its local position.
 */
using UnityEngine;

namespace TurboSquad
{
    public class MechArmsSetup : MonoBehaviour
    {
        [Header("Arms")]
        public Transform Front; //前方
        public Transform Back; //後方
        public Transform Left; //左側
        public Transform Right; //右側
        public Transform Spine;
        public Transform ArmsRoot;

        [Header("AudioListener")]
        public Transform AudioListener; //機體聽覺連接點
        private float baseUnit = 2f; //單位長度

        #region Attaching
        /// <summary>
        /// Setting the parent keeps the world pose, so scale and rotation are reset here, and
        /// callers overwrite the local position afterwards.
        /// </summary>
        private void AttachToMech(Transform side, Transform part) //將要配置的part掛(.parent)在side，縮放大小為1和旋轉歸位
        {
            part.parent = side;
            part.localScale = Vector3.one;
            part.localRotation = Quaternion.identity;
        }
        /// <summary>
        /// 將部件掛在機械手臂上，X軸依矩陣寬度偏移
        /// </summary>
        /// <param name="part">要加配置部件</param>
        /// <param name="grid">部件原始宣告時的比例座標</param>
        /// <param name="matrixWidth">該機體比例矩陣寬</param>
        public void AttachToLeft(Transform part, Mech.Data.GridAxis grid, int matrixWidth)
        {
            this.AttachToMech(Right, part);
            // X is measured back from the grid width: a width of 3 and grid (1, 2) give the local
            // position (4, 4, 0).
            float sizeFactor = matrixWidth * this.baseUnit; //距離長度 = 單位長度 x 寬座標
            part.localPosition = new Vector3(sizeFactor - grid.X * this.baseUnit, grid.Y * this.baseUnit, 0); //配置Y軸為比例座標值x單位長度
        }
        public void AttachToRight(Transform part, Mech.Data.GridAxis grid)
        {
            this.AttachToMech(Left, part);
            // Grid (1, 2) gives the local position (-2, 4, 0).
            part.localPosition = new Vector3(-grid.X * this.baseUnit, grid.Y * this.baseUnit, 0);
        }
        public void AttachToFront(Transform part, Mech.Data.GridAxis grid)
        {
            this.AttachToMech(this.Front, part);
            part.localPosition = new Vector3(-grid.X *  this.baseUnit, grid.Y * this.baseUnit, 0);
        }
        public void AttachToBack(Transform part, Mech.Data.GridAxis grid)
        {
            this.AttachToMech(this.Back, part);
            part.localPosition = new Vector3(-grid.X * this.baseUnit, grid.Y * this.baseUnit, 0);
        }
        #endregion
    }
}
