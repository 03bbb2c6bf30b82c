/*
 * Delegate type for callbacks that take no arguments and return nothing.
 */
namespace common
{
    public delegate void callback0();
}
