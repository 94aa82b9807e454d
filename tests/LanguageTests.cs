using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;
using static Tests.UiTestHelper;

namespace Tests
{
    /// <summary>
    /// The pages added to the first commit take their texts from their own resources, so the
    /// language chosen on the connection page reaches them.
    /// </summary>
    public class LanguageTests
    {
        [Fact]
        public void FlashStatus_ChineseCulture_ShowsChineseTexts()
        {
            CCom obCCom = BoardTestHelper.OpenCom();
            BoardTestHelper.Connect(obCCom);
            CultureInfo obOld = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            try
            {
                FormFlashStatus obPage = new FormFlashStatus(null, obCCom);

                Assert.Equal("下一步 >", Get<Button>(obPage, "buttonNext").Text);
                obPage.Dispose();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = obOld;
                obCCom.Close();
            }
        }
    }
}
