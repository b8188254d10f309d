/*
 * Checks that each KGoLive lookup table has one entry per value of its enum, that every literal
 * key given to LangSource.Get in the solution's sources has a text, and that the cloud adds and
 * deletes a whiteboard only with a login token.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.Dialogs;
using Xunit;

namespace TutorPlus.Tests
{
    [Collection("Cloud")]
    public class ControlsTests
    {
        [Fact]
        public void EveryKGoLiveMapNamesEveryValueOfItsEnum()
        {
            // Only counts are compared, so a table with a wrong key but the right size still
            // passes.
            Assert.Equal(Enum.GetValues(typeof(KGoLiveType)).Length, KGoLive.LiveTypeDict.Count);
            Assert.Equal(Enum.GetValues(typeof(KGoLiveRoomStatus)).Length, KGoLive.LiveRoomStatusDict.Count);
            Assert.Equal(Enum.GetValues(typeof(LiveRoomEmitArg)).Length, KGoLive.LiveRoomEmitArgDict.Count);
            Assert.Equal(Enum.GetValues(typeof(LiveRoomDeviceType)).Length, KGoLive.LiveRoomEvtDict.Count);
        }

        [Fact]
        public void EveryKeyTheCodeAsksLangSourceForHasAText()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the output directory to the folder holding TutorPlus.slnx so the scan
            // covers every project's sources.
            while (!File.Exists(Path.Combine(root, "TutorPlus.slnx")))
            {
                root = Path.GetDirectoryName(root);
            }
            // Captures string literals only: LangSource.Get("UserError") yields UserError, while a
            // call with a variable or built-up key is not checked, and a key used in many files is
            // tested once.
            var keys = Directory.GetFiles(root, "*.cs", SearchOption.AllDirectories)
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "LangSource\\.Get\\(\"([^\"]+)\"\\)").Cast<Match>())
                .Select(match => match.Groups[1].Value)
                .Distinct()
                .ToList();

            // Without this, a scan that found nothing would let Assert.All pass with no key
            // checked.
            Assert.NotEmpty(keys);
            Assert.All(keys, key => Assert.False(string.IsNullOrEmpty(LangSource.Get(key)), key));
        }

        [Fact]
        public async Task OnlineWhiteboardIsAddedAndDeletedOnlyWithAToken()
        {
            WelvitorLoginViewModel.changeHttpClient(false);
            var login = await WelvitorLoginViewModel.validateUserLogin(CloudFixture.Email, CloudFixture.Password, "instructor");
            string token = ((WelvitorLoginResponse)login.Content).publics.accessToken;
            var board = new AddWhiteBoardRequest { name = "Fractions" };

            Assert.False((await WelvitorLoginViewModel.addWhiteBoard(null, board)).IsSuccessStatusCode);
            var added = await WelvitorLoginViewModel.addWhiteBoard(token, board);
            string flowId = ((WelvitorAddWhiteBoardResponse)added.Content).data.flow_id;
            Assert.Equal("Fractions", ((WelvitorAddWhiteBoardResponse)added.Content).data.name);

            // The tokenless delete must fail and leave the board in place for the real delete that
            // follows.
            Assert.False((await WelvitorLoginViewModel.deleteWhiteBoard(null, null, flowId, null)).IsSuccessStatusCode);
            var deleted = await WelvitorLoginViewModel.deleteWhiteBoard(token, null, flowId, null);
            Assert.NotEmpty(((WelvitorDeleteWhiteBoardResponse)deleted.Content).data.messsage);
            // Once the board is gone, deleting its flow id again gives no message, unlike the
            // first delete.
            var again = await WelvitorLoginViewModel.deleteWhiteBoard(token, null, flowId, null);
            Assert.Null(((WelvitorDeleteWhiteBoardResponse)again.Content).data.messsage);
        }
    }
}
