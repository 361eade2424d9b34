/*
 * Checks that DX80MHRadioSerializer writes a Radio's type and registers to an XML file and reads
 * them back. WriteRadio puts a populated radio in a temp file, and each test deletes that file
 * when it is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DX80_MH;
using Xunit;

namespace Tests
{
    public class RadioSerializerTests
    {
        private static string WriteRadio()
        {
            Radio radio = new Radio { RadioType = "MH-T" };
            // Registers are set out of order, 10 before 2, so the expected XML proves the output
            // is sorted by id; 65535 tests the top of the UInt16 range.
            radio.Registers[10] = 0x00AB;
            radio.Registers[2] = 0x1234;
            radio.Registers[65535] = 0xFFFF;
            string file = Path.GetTempFileName();
            Assert.True(DX80MHRadioSerializer.RadioToXML(radio, file));
            return file;
        }

        [Fact]
        public void RadioToXML_WritesTypeAndSortedHexRegisters()
        {
            string file = WriteRadio();
            // Line breaks and double spaces are stripped so the comparison ignores indentation.
            string xml = File.ReadAllText(file).Replace("\r", "").Replace("\n", "").Replace("  ", "");
            File.Delete(file);
            // Values appear as four-digit uppercase hex, so 0xAB is written "00AB".
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?><mct_config><mct_radio><type>MH-T</type><registers>" +
                "<reg id=\"2\">1234</reg><reg id=\"10\">00AB</reg><reg id=\"65535\">FFFF</reg></registers></mct_radio></mct_config>", xml);
        }

        [Fact]
        public void XMLToRadio_ReadsRegistersBack_AndRejectsForeignFile()
        {
            string file = WriteRadio();
            // The {7, 7} entry must be gone after reading, which shows the file's registers
            // replace what the dictionary held.
            Dictionary<UInt16, UInt16?> regs = new Dictionary<UInt16, UInt16?> { { 7, 7 } };
            Assert.Equal("MH-T", DX80MHRadioSerializer.XMLToRadio(file, ref regs));
            Assert.Equal(new Dictionary<UInt16, UInt16?> { { 2, 0x1234 }, { 10, 0xAB }, { 65535, 0xFFFF } }, regs);

            File.WriteAllText(file, "<mct_config><other/></mct_config>");
            // A file with no mct_radio element yields an empty type and leaves the three registers
            // read before in place.
            Assert.Equal("", DX80MHRadioSerializer.XMLToRadio(file, ref regs));
            File.Delete(file);
            Assert.Equal(3, regs.Count);
        }
    }
}
