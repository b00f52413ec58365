/*
 * A parameterless void callback delegate type for the Modal namespace.
 */
namespace Modal {
    public delegate void Callback();
}
