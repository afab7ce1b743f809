/*
 * Declares delegate_NavigateBack, a callback type taking no arguments and returning nothing.
 */
namespace Sample {
    public delegate void delegate_NavigateBack();
}
