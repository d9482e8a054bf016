/*
 * Runs the command-line client under Mono and sends a request through Helpers, then checks the
 * error text. The text is either printed to the output or written to the reply file.
 */
using System.IO;
using Xunit;

namespace M3Tests
{
    public class ClientTests
    {
        [Fact]
        public void BadCommandLinePrintsSyntax()
        {
            // "-X" is an unknown option, so both the option error and the syntax line are
            // expected. A trailing "-T" with no value gives its own message.
            string output = Helpers.RunMono("M3ServicesCmd.exe", "127.0.0.1:9278", "-X");
            Assert.Contains("ERROR: Unknown option: -X", output);
            Assert.Contains("ERROR: Syntax: M3ServicesCmd", output);
            Assert.Contains("Missing timeout value", Helpers.RunMono("M3ServicesCmd.exe", "host", "in", "-T"));
        }

        [Fact]
        public void UnreachableServerWritesErrorLine()
        {
            // FreePort returns a port with no listener, so the connection fails and the reply is
            // an ERROR line.
            string reply = Helpers.SendRequest(Helpers.FreePort(), "X-M3-ServiceName: XmlExec\r\n\r\n<M3ExecRequest/>");
            Assert.StartsWith("ERROR: ServicesClientTcp.ExecuteService:", reply);
        }

        [Fact]
        public void MissingInputFileWritesErrorLine()
        {
            string reply = Path.Combine(Helpers.NewTempDir(), "reply.txt");
            // Port 1 and an input path that does not exist: the error is expected in the reply
            // file, not on the output.
            Helpers.RunMono("M3ServicesCmd.exe", "127.0.0.1:1", "/nonexistent/request.txt", reply);
            Assert.StartsWith("ERROR: ", File.ReadAllText(reply));
        }
    }
}
