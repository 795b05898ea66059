/*
 * Returns the SDK name "CanvasFacebook" through GetSdkName to FacebookNamedLoaderBase.
 */
using FB;
using Core;
namespace Facebook
{
    public class CanvasFacebookLoader : FacebookNamedLoaderBase
    {
        public CanvasFacebookLoader()
        {
        }

        protected override string GetSdkName()
        {
            return "CanvasFacebook";
        }
    }
}
