/*
 * Abstract foreground layer that is updated with game time and drawn through the camera batch.
 */
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    abstract class Foreground
    {
        abstract public void Draw(SpriteBatch cameraBatch);

        abstract public void Update(MyGameTime gameTime);
    }
}
