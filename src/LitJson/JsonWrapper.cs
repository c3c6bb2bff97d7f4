/*
 * Declares a parameterless factory delegate in LitJson that returns an IJsonWrapper.
 */
namespace LitJson
{
    public delegate IJsonWrapper WrapperFactory();
}
