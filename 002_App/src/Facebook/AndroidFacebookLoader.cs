/*
 * Gives the loader base an AndroidFacebook component, adding a new one when none exists.
 */
using FB;
using Core;
namespace Facebook
{
    public class AndroidFacebookLoader : FacebookComponentLoaderBase
    {
        public AndroidFacebookLoader()
        {
        }

        protected override IFacebook CreateFacebook()
        {
            return FBComponentFactory.GetComponent<AndroidFacebook>(IfNotExist.AddNew);
        }
    }
}
