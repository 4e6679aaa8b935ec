/*
 * Pairs a texture with a world position and draws it through a caller-supplied SpriteBatch at a
 * screen position the caller passes in. None of the Draw overloads reads WorldPosition.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    public class Scene2DNode
    {
        public Texture2D texture;
        private Vector2 worldPosition;

        public Vector2 WorldPosition
        {
            get { return worldPosition; }
            set { worldPosition = value; }
        }

        public Scene2DNode(Texture2D image, Vector2 position)
        {
            texture = image;
            WorldPosition = position;

        }

        public void Draw(SpriteBatch spriteBatch, Vector2 drawPosition, Color colour)
        {
            spriteBatch.Draw(texture, drawPosition, colour);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 drawPosition, Rectangle spriteSheetRect, Color colour)
        {
            spriteBatch.Draw(texture, drawPosition, spriteSheetRect, colour);
        }

        /// <summary>
        /// Draws the whole texture at its own size, rotated about its top-left corner because the
        /// origin is Vector2.Zero. The angle is in radians, and the int casts truncate the position
        /// to whole pixels.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 drawPosition, Color colour, float angleRotation)
        {
            spriteBatch.Draw(texture, new Rectangle((int)drawPosition.X, (int)drawPosition.Y, texture.Width, texture.Height),
                new Rectangle(0, 0, texture.Width, texture.Height), colour, angleRotation, Vector2.Zero, SpriteEffects.None, 0);

        }

    }
}
