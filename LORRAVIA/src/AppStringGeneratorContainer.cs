/*
 * Lazily creates one shared container for an app-string generator. SetupGenerator stores the
 * generator, and AppStringGenerator stays null until that call is made.
 */
namespace LORRAVIA
{
    public class AppStringGeneratorContainer
    {
        private static AppStringGeneratorContainer _instance;
        public IGenerateAppStrings AppStringGenerator { get; private set; }
        public static AppStringGeneratorContainer Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created on first read of Instance, so no container exists before something
                    // asks for it.
                    _instance = new AppStringGeneratorContainer();
                }
                return _instance;
            }
        }

        public void SetupGenerator(IGenerateAppStrings generator)
        {
            this.AppStringGenerator = generator;
        }
    }
}
