/*
 * Declares the empty public Styles class in the NortaTia namespace.
 */
namespace NortaTia
{
    public class Styles
    {
    }
}
