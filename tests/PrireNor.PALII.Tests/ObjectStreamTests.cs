using PrireNor.PAL.BeanUtils;
using Xunit;

namespace PrireNor.PALII.Tests
{
    /// <summary>
    /// The object streams the history log and the entity serialization write and read back.
    /// </summary>
    public class ObjectStreamTests
    {
        [Fact]
        public void An_unsigned_int_reads_back_and_keeps_the_next_value_in_place()
        {
            var output = new BAObjectOutputStream();
            output.writeObject(7u);
            output.writeObject("next");

            var input = new BAObjectInputStream(output.toByteArray(), false);

            Assert.Equal(7u, input.readObject());
            Assert.Equal("next", input.readObject());
        }
    }
}
