/*
 * Draws scene nodes shifted by a camera offset and tinted with one shared colour. Each DrawNode
 * overload subtracts the camera position from the node's world position and hands that screen
 * point and the tint to the node's own Draw. Translate adds to the offset. Player also reads
 * Colour's red channel as a light level when choosing its state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    public class Camera
    {
        private Vector2 _cameraPos;
        /// <summary>
        /// Tint passed to every node draw; Player's UpdateState treats a red value above 100 as
        /// enough light to move.
        /// </summary>
        private Color _colour;

        public Vector2 CameraPosition
        {
            get { return _cameraPos; }
            set { _cameraPos = value; }
        }

        public Color Colour
        {
            get { return _colour; }
            set { _colour = value; }
        }

        public Camera()
        {
            _cameraPos = Vector2.Zero;
            _colour = Color.White;
        }

        /// <summary>
        /// Nodes whose texture is null are skipped here; the two overloads below draw without that
        /// check.
        /// </summary>
        public void DrawNode(Scene2DNode node, SpriteBatch spriteBatch)
        {
            if (node.texture != null)
            {
                Vector2 screenPos = ApplyTransformations(node.WorldPosition);
                node.Draw(spriteBatch, screenPos,this._colour);
            }
        }
        /// <summary>
        /// Passes a source rectangle through to the node; Player.Draw uses this overload to pick
        /// one animation cell.
        /// </summary>
        public void DrawNode(Scene2DNode node, SpriteBatch spriteBatch, Rectangle spriteSheetRect)
        {
            Vector2 screenPos = ApplyTransformations(node.WorldPosition);
            node.Draw(spriteBatch, screenPos, spriteSheetRect, this._colour);
        }

        public void DrawNode(Scene2DNode node, SpriteBatch spriteBatch,float rotationAmount)
        {
            Vector2 screenPos = ApplyTransformations(node.WorldPosition);
            node.Draw(spriteBatch, screenPos,this._colour, rotationAmount);
        }

        /// <summary>
        /// Screen position is world position minus camera position, e.g. world (500, 300) with the
        /// camera at (200, 0) draws at (300, 300).
        /// </summary>
        private Vector2 ApplyTransformations(Vector2 nodePosition)
        {
            return nodePosition - this._cameraPos; // apply translation
        }
        /// <summary>
        /// Moves add up: translating by (10, 0) twice leaves the camera 20 further right, so every
        /// node then draws 20 pixels further left.
        /// </summary>
        public void Translate(Vector2 moveVector)
        {
            this._cameraPos = this._cameraPos + moveVector;
        }
    }
}
