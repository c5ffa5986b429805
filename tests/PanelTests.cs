using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FTPContentDistributor.Control;
using FTPContentDistributor.Control.SignageModels;
using FTPContentDistributor.Libs;
using FTPContentDistributor.Model;
using FTPContentDistributor.MyException;
using FTPContentDistributor.Util;
using Xunit;

namespace FTPContentDistributor.Tests
{
    public sealed class PanelsFixture : IDisposable
    {
        /// <summary>
        /// Each panel has its own loopback address, so all of them can listen on FTP port 21 at
        /// once.
        /// </summary>
        public readonly PanelStandIn Topaz = new PanelStandIn("127.0.0.2", "PN-B401");
        public readonly PanelStandIn Colorado2 = new PanelStandIn("127.0.0.3", "PN-Y436P");
        public readonly PanelStandIn Unknown = new PanelStandIn("127.0.0.4", "PN-X999");
        public readonly PanelStandIn Waiting = new PanelStandIn("127.0.0.5", "PN-M501", 21, "--wait 2");

        public PanelsFixture()
        {
            // The fixture is built once for the whole class, so this runs before any test in it.
            ApplicationConfig.XmlVersion();
        }

        public void Dispose()
        {
            Topaz.Dispose();
            Colorado2.Dispose();
            Unknown.Dispose();
            Waiting.Dispose();
        }
    }

    /// <summary>
    /// SignageTelnetClient, the model handlers and the FTP client against the stand-in display.
    /// </summary>
    public class PanelTests : IClassFixture<PanelsFixture>
    {
        private readonly PanelsFixture panels;

        public PanelTests(PanelsFixture panels)
        {
            this.panels = panels;
        }

        /// <summary>
        /// A null model makes the client ask the display for its model, as the first test checks.
        /// </summary>
        private static SignageTelnetClient Connect(PanelStandIn panel, string model = null, string password = PanelStandIn.Password)
        {
            // The telnet user of a panel registered in the program.
            return new SignageTelnetClient(model, panel.Host, new DeliverPanelData().TelnetUserName, password, CancellationToken.None, 1, 100);
        }

        [Fact]
        public void ClientWithNoModelAsksTheDisplayAndPicksItsHandler()
        {
            using (SignageTelnetClient telnet = Connect(panels.Topaz))
            {
                Assert.Equal("PN-B401", telnet.ConnectModel);
                Assert.Equal(Base.FtpOn, telnet.GetFtpOnOff());
            }
        }

        [Fact]
        public void DisplayNotOnTheModelListIsRefused()
        {
            // A model the program does not list fails in the constructor with PanelException.
            Assert.Throws<PanelException>(() => Connect(panels.Unknown));
        }

        [Fact]
        public void WrongPasswordIsAnAuthenticationError()
        {
            // A rejected password is reported as AuthException, not as PanelException.
            Assert.Throws<AuthException>(() => Connect(panels.Topaz, "PN-B401", "wrong"));
        }

        [Fact]
        public void WaitRepliesAreReadPast()
        {
            using (SignageTelnetClient telnet = Connect(panels.Waiting))
            {
                Assert.Equal("PN-M501", telnet.ConnectModel);
                Assert.Equal(Base.PowerStateActive, telnet.GetPowerState());
            }
        }

        [Theory]
        [InlineData("topaz")]
        [InlineData("colorado2")]
        public void SetCommandsChangeTheDisplayAndGetCommandsReadIt(string which)
        {
            // Both models must answer the same set and get commands.
            PanelStandIn panel = which == "topaz" ? panels.Topaz : panels.Colorado2;
            using (SignageTelnetClient telnet = Connect(panel))
            {
                telnet.SetDate(DateTime.Now);
                Assert.True(telnet.SetPowerState(Base.PowerStateStandby));
                Assert.Equal(Base.PowerStateStandby, telnet.GetPowerState());
                // The panels are shared by every test in the class, so this restores the Active
                // state that later tests may read.
                Assert.True(telnet.SetPowerState(Base.PowerStateActive));
                Assert.True(telnet.SetInputMode(Base.InputUsbMode));
                Assert.Equal(Base.InputUsbMode, telnet.GetInputMode());
                Assert.Equal(Base.FtpOn, telnet.GetFtpOnOff());
                Assert.Equal("[USB]", telnet.CheckMediaType());
            }
        }

        [Fact]
        public void FtpClientUploadsListsRenamesAndDeletes()
        {
            string source = Path.GetTempFileName();
            File.WriteAllText(source, "content");
            var ftp = new FtpClient("ftp://" + panels.Colorado2.Host + "/", PanelStandIn.User, PanelStandIn.Password);

            Assert.True(ftp.Login());
            // ClosingData is FTP status 226, the reply that ends a successful upload.
            Assert.Equal(FtpStatusCode.ClosingData, ftp.UploadFile(source, "001.jpg", CancellationToken.None));
            Assert.Contains("001.jpg", ftp.ListDirectory());
            ftp.Rename("001.jpg", "002.jpg");
            Assert.Equal("content", File.ReadAllText(Path.Combine(panels.Colorado2.FtpFolder, "002.jpg")));
            ftp.DeleteFile("002.jpg");
            // The listing may hold paths, so file names are compared.
            Assert.DoesNotContain("002.jpg", ftp.ListDirectory().Select(Path.GetFileName));

            // A file in a folder whose name is also part of the address is deleted there.
            ftp.MakeDirectory("ftp");
            ftp.UploadFile(source, "ftp/003.jpg", CancellationToken.None);
            ftp.UploadFile(source, "003.jpg", CancellationToken.None);
            ftp.DeleteFile("ftp/003.jpg");
            Assert.False(File.Exists(Path.Combine(panels.Colorado2.FtpFolder, "ftp", "003.jpg")));
            Assert.True(File.Exists(Path.Combine(panels.Colorado2.FtpFolder, "003.jpg")));

            // A download that cannot be written is a failure, not the server's status line.
            Assert.ThrowsAny<IOException>(() => ftp.DownloadFile("003.jpg", Path.Combine(panels.Colorado2.FtpFolder, "missing", "003.jpg")));
        }

        [Fact]
        public void WakeOnLanPacketIsBroadcastToTheDiscardPort()
        {
            // Port 9 is the discard port, and binding a port below 1024 needs elevated rights on
            // Linux.
            using (var listener = new UdpClient(9))
            {
                listener.Client.ReceiveTimeout = 5000;

                Assert.Equal(200, new DeliverUtil().SendWOLPacket("0011223344AA"));

                IPEndPoint from = null;
                byte[] packet = listener.Receive(ref from);
                // A Wake-on-LAN packet is six 0xFF bytes followed by the MAC 16 times, 102 bytes
                // in all. Only the first 12 are checked.
                Assert.Equal(new byte[] { 255, 255, 255, 255, 255, 255, 0x00, 0x11, 0x22, 0x33, 0x44, 0xAA }, packet.Take(12));
            }
        }

        [Fact]
        public void FtpLoginWithAWrongPasswordFails()
        {
            var ftp = new FtpClient("ftp://" + panels.Colorado2.Host + "/", PanelStandIn.User, "wrong");

            // Wrong FTP credentials surface as WebException rather than as a false return.
            Assert.Throws<WebException>(() => ftp.Login());
        }
    }
}
