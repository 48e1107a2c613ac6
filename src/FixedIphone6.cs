/*
 * Turns off reversed backface culling just before this camera renders.
 */
using UnityEngine;

public class FixedIphone6 : MonoBehaviour {
    /// <summary>
    /// 修复Ipone6为页面翻转问题
    /// </summary>
    private void OnPreRender() {
        GL.SetRevertBackfacing(false);
    }
}
