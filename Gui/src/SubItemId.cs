/*
 * Names two sub-items, Body and Button; Body has value 0 and Button has value 1.
 */
namespace Gui
{
    public enum SubItemId
    {
        Body,
        Button
    }
}
