/*
 * Checks that getstatus turns a status reply, given as the hex text of its bytes, into its
 * message, including the checksum error.
 */
using Xunit;

namespace 数字电源控制系统_Dll.Tests
{
    public class StatusTests
    {
        [Fact]
        public void getstatus_reads_result_code_and_checksum()
        {
            var dll = new 数字电源控制系统_Dll();
            // "$" "00" "01" "00" "*" "01" CR LF
            Assert.Equal("配置成功", dll.getstatus("243030303130302A30310D0A"));
            Assert.Equal("校验码错误", dll.getstatus("243030303130302A30320D0A"));
        }
    }
}
