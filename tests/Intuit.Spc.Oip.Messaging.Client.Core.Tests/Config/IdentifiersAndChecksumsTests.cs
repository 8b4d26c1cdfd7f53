/*
 * Checks the client's own Guid utility, which is aliased as OipGuid to keep it apart from
 * System.Guid. It covers long hex ids, the ranges of random ints, random ints with a fixed digit
 * count, and the two output forms of MD5ChecksumNET.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence.Specific;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Xunit;
using OipGuid = Intuit.Spc.Oip.Messaging.Client.Core.Util.Guid;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Config
{
   public class IdentifiersAndChecksumsTests
   {
      [Fact]
      public void Guid_Generate_JoinsNewGuidsToTheRequestedLength()
      {
         // 70 characters is longer than one 32-character GUID, so the generator must join several:
         // 32 + 32 + 6.
         string id = OipGuid.Generate(70);
         Assert.Matches(new Regex("^[0-9a-f]{70}$"), id);
         // The first two 32-character blocks differ, so each block comes from a new GUID and is
         // not a repeat.
         Assert.NotEqual(id.Substring(0, 32), id.Substring(32, 32));
      }

      [Fact]
      public void Guid_RandomInt_StaysBelowMaxAndRefusesOutOfRangeMax()
      {
         // The result lies in [0, max), so a max of 1 can only give 0.
         Assert.Equal(0, OipGuid.RandomInt(1));
         for (int i = 0; i < 50; i++) Assert.InRange(OipGuid.RandomInt(3), 0, 2);
         // Both a max of zero and a max of 1000000000 are refused with a plain Exception.
         Assert.Throws<Exception>(() => OipGuid.RandomInt(0));
         Assert.Throws<Exception>(() => OipGuid.RandomInt(1000000000));
      }

      [Fact]
      public void Guid_GetRandomIntWithDigitCount_GivesExactlyThatManyDigitsFrom1To8()
      {
         OipGuid guid = OipGuid.Utc_getSpecificGuid();
         // Twenty draws per digit count must all have that decimal length. For example, 3 digits
         // means 100 to 999, never 42.
         for (int digits = 1; digits <= 8; digits++)
            for (int i = 0; i < 20; i++)
               Assert.Equal(digits, guid.GetRandomIntWithDigitCount(digits).ToString().Length);
         // Only digit counts from 1 to 8 are accepted; 0 and 9 throw InternalDataException.
         Assert.Throws<InternalDataException>(() => guid.GetRandomIntWithDigitCount(0));
         Assert.Throws<InternalDataException>(() => guid.GetRandomIntWithDigitCount(9));
      }

      [Fact]
      public void MD5ChecksumNET_GivesLowerCaseHexDigest()
      {
         // The expected lower-case hex MD5 digest of the ASCII bytes "abc".
         string expected = "900150983cd24fb0d6963f7d28e17f72";
         MD5ChecksumNET checksum = new MD5ChecksumNET(Encoding.ASCII.GetBytes("abc"));
         Assert.Equal(expected, checksum._getChecksumAsString());
         // The byte form must equal the hex string decoded back to bytes.
         Assert.Equal(Convert.FromHexString(expected), checksum._getChecksumAsByteArray());
      }
   }
}
