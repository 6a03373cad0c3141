/*
 * Debugging aid for drawing and plotting values, split into per-frame hooks, drawing calls and
 * plotting calls. Every drawing and plotting call takes a context object and a string tag along
 * with its data. Drawing calls also take a colour and an integer duration. The hooks are named
 * after Unity's MonoBehaviour callbacks, so a host behaviour can forward its own calls to them.
 */
using UnityEngine;

namespace LorriTra.Diagnostics
{
    /// <summary>
    /// Provides a set of means for debugging values, independently of Console.log
    /// </summary>
    public interface IDebugService
    {
        void OnPostRender();
        void Update();
        void OnDrawGizmos();
        void OnGUI();

        #region Drawing
        /// <summary>
        /// Shapes and text are placed in world space with Vector3 positions; Draw2DLine is the only
        /// call that takes Vector2 points.
        /// </summary>
        void DrawSphere(object context, string tag, Vector3 position, float radius, Color color, int duration);
        void DrawTextAt(object context, string tag, Vector3 position, string text, Color color, Color backgroundColor, int duration);
        void Draw2DLine(object context, string tag, Vector2 from, Vector2 to, Color color, int duration);
        void DrawLine(object context, string tag, Vector3 from, Vector3 to, Color color, int duration);
        void DrawCylinder(object context, string tag, Vector3 position, Vector3 axis, float height, float radius, Color color, int duration);
        void DrawCube(object context, string tag, Vector3 position, Quaternion rotation, Vector3 localScale, Vector3 size, Color color, int duration);
        #endregion

        #region Plotting
        /// <summary>
        /// Plot takes a float, Vector2 or Vector3 value, while MultiPlot takes a float or int
        /// value; each is identified by a name under its tag.
        /// </summary>
        void Plot(object context, string tag, string name, Color color, float value);
        void MultiPlot(object context, string tag, string name, Color color, float value);
        void MultiPlot(object context, string tag, string name, Color color, int value);
        void Plot(object context, string tag, string name, Vector2 value);
        void Plot(object context, string tag, string name, Vector3 value);
        #endregion
    }
}
