/*
 * Tests the text helpers for product keys, licence strings and EMS replies: key cleaning and
 * format checks, reordering of licence lines, activation state parsing, and reading values from
 * EMS XML. It also tests FeatureInfo built from feature XML, including the errors raised for
 * missing elements.
 */
using System.Xml;
using System.Xml.Linq;
using LicensingShared;
using LicensingUtilities;
using Xunit;

namespace LicensingUI.Tests
{
    public class LicenseTextTests : LicensingTest
    {
        [Fact]
        public void ProductKeysAreCleanedAndChecked()
        {
            // Spaces are removed and hyphens inserted in an 8-4-4-4-12 grouping over the 32 hex
            // characters, and upper case is kept.
            string clean = SharedUtils.AttemptGetCleanPK(" A1B2C3D4 A1B2C3D4A1B2A1B2C3D4E5F6 ");
            Assert.Equal("A1B2C3D4-A1B2-C3D4-A1B2-A1B2C3D4E5F6", clean);
            Assert.True(LicenseUtilities.IsProductKeyFormatCorrect(clean));
            // Text that cannot be regrouped is returned unchanged.
            Assert.Equal("a1b2-short", SharedUtils.AttemptGetCleanPK("a1b2-short"));
            // The format check rejects the non-hex letter g in the first group.
            Assert.False(LicenseUtilities.IsProductKeyFormatCorrect("g1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6"));
        }

        [Fact]
        public void TheApplicationsFeatureLineLeadsTheLicence()
        {
            // The line starting with the given prefix moves first and the rest keep their order.
            // In the result every separator is \r\r\n and the trailing newline is gone.
            Assert.Equal("TestApp A line2\r\r\nOther A line1\r\r\nThird line3",
                SharedUtils.GetLicenseKeyFeatureFirst("Other A line1\r\nTestApp A line2\r\r\nThird line3\n", "TestApp A"));
            // With no matching line the result is empty rather than the input.
            Assert.Equal("", SharedUtils.GetLicenseKeyFeatureFirst("Other A line1", "TestApp A"));
        }

        [Fact]
        public void ActivationStatesAreMatchedExactly()
        {
            Assert.Equal(SharedUtils.ActivationState.Renew_Available, SharedUtils.StringToActivationState("RENEW_AVAILABLE"));
            // Text that matches no state name exactly gives None instead of throwing.
            Assert.Equal(SharedUtils.ActivationState.None, SharedUtils.StringToActivationState("activated"));
        }

        [Fact]
        public void EmsRepliesAreRead()
        {
            XDocument reply = XDocument.Parse(@"<activation>
                <commonLicenseAttribute><name>OTHER</name><value>1</value></commonLicenseAttribute>
                <commonLicenseAttribute><name>PRIMARY_1_CRITERIA</name><value>12304</value></commonLicenseAttribute>
                <itemProductFeature><nameVersion><name>TestApp</name><version>B</version></nameVersion>
                    <attribute><name>seats</name><value>9</value></attribute></itemProductFeature>
                <itemProductFeature><nameVersion><name>TestApp</name><version>A</version></nameVersion>
                    <attribute><name>seats</name><value>5</value></attribute></itemProductFeature>
                <licenseKey><key>KEY1</key></licenseKey><licenseKey><key> </key></licenseKey><licenseKey><key>KEY2</key></licenseKey>
                </activation>");
            // The criteria come from the commonLicenseAttribute named PRIMARY_1_CRITERIA, and the
            // other attribute is passed over.
            Assert.Equal("12304", SharedXmlHelpers.GetLockingCriteria(reply));
            // Of the two TestApp features, the version A entry supplies 5, not the version B
            // entry's 9.
            Assert.Equal("5", SharedXmlHelpers.GetAttributeForFeature(reply, "TestApp", "seats"));
            Assert.Null(SharedXmlHelpers.GetAttributeForFeature(reply, "TestApp", "missing"));
            // Each non-blank key gets ##PKID= plus the given id and a trailing \r\n, and the blank
            // key is dropped.
            Assert.Equal("KEY1##PKID=pk\r\nKEY2##PKID=pk\r\n", SharedXmlHelpers.GetAllLicenseKeys(reply, "pk"));

            var xml = new XmlDocument();
            xml.LoadXml("<a><b id='7'>text</b></a>");
            Assert.Equal("text", EMSutil.GetValueFromXmlNode(xml, "a/b"));
            Assert.Equal("7", EMSutil.GetValueFromXmlAttribute(xml, "a/b", "id"));
            // Failures come back as error strings naming the path, not as exceptions or null.
            Assert.Equal("Error getting value from a/c", EMSutil.GetValueFromXmlNode(xml, "a/c"));
            Assert.Equal("Error getting attribute from a/b", EMSutil.GetValueFromXmlAttribute(xml, "a/b", "name"));
            Assert.Equal("Error: xml doc is null", EMSutil.GetValueFromXmlNode(null, "a/b"));
        }

        [Fact]
        public void FeatureInfoReadsTheFeatureXml()
        {
            var info = new FeatureInfo(XElement.Parse(@"<feature><licType>1</licType><trialDaysLeft>12</trialDaysLeft>
                <isStandalone>0</isStandalone><commuterMaxCheckoutDays>7</commuterMaxCheckoutDays><vendorInfo>email=a@b;</vendorInfo></feature>"));
            Assert.Equal(FeatureInfo.LicType.Trial, info.LicenseType);
            Assert.Equal(12, info.TrialDaysLeft);
            // An isStandalone value of 0 makes the feature a network one.
            Assert.True(info.IsNetwork);
            Assert.False(info.IsStandalone);
            Assert.Equal(7, info.CommuterMaxCheckoutDays);
            Assert.Equal("email=a@b;", info.VendorInfo);
            // A missing deathTime element throws InvalidOperationException, while TrialDaysLeft on
            // an empty feature throws LicEx with 'featureinfo not initialized'.
            Assert.Throws<System.InvalidOperationException>(() => info.DeathTime);
            Assert.Equal("featureinfo not initialized", Assert.Throws<LicEx>(() => new FeatureInfo(new XElement("feature")).TrialDaysLeft).Message);
        }
    }
}
