/*
 * Lets button-controlled objects expose their identifying number.
 */
namespace MapLoader
{
    public interface ButtonTarget
    {
        int GetThisN();
    }
}
