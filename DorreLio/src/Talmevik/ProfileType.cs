/*
 * Defines ProfileType, with two update values and two draw values.
 */
namespace Talmevik
{
    public enum ProfileType
    {
        UPDATE, DRAW, ALLUPDATE, ALLDRAW
    }
}
