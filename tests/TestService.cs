namespace ZalneTo.Tests
{
    /// <summary>
    /// Starts and stops SUService as the service manager does.
    /// </summary>
    public class TestService : SUService
    {
        #region Methods

        public void CallOnStart()
        {
            OnStart(new string[0]);
        }

        public void CallOnStop()
        {
            OnStop();
        }

        #endregion
    }
}
