/*
 * Declares an enum whose two values, Designer and Runtime, select an about-box mode.
 */
namespace oracle.adf.client.windows.excel.common
{
    public enum AboutBoxMode
    {
        Designer,
        Runtime
    }
}
