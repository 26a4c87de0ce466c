/*
 * Each test calls one SDK helper directly on fixed input and checks its result: XmlParser on small
 * reply documents, DataCache over successive lists, AsyncResult.Package with an error,
 * HttpRequestData and HttpSignature on built query strings, and the enum and mail parsers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using SeldaLor.Advertising;
using SeldaLor.Payment;
using SeldaLor.Service.Http;
using SeldaLor.Utilities;
using Windows.Data.Xml.Dom;
using Xunit;

namespace SeldaLor.Tests
{
    /// <summary>The rules the jobs rest on: status replies, the new-items cache, result packaging and request building.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The parsers are given the root element of a parsed reply, so each reply text is loaded
        /// into a fresh document first.
        /// </summary>
        static XmlElement Reply(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void StatusRepliesGiveSuccessTheServersErrorOrTheUnexpectedValueError()
        {
            Assert.True(XmlParser.ParseNewResult(Reply("<R><result>success</result><errCode>0</errCode><errMsg/></R>")).IsCompleted);
            var refused = XmlParser.ParseNewResult(Reply("<R><result>fail</result><errCode>7</errCode><errMsg>no</errMsg></R>"));
            Assert.Equal(7, refused.Error.ErrorCode);
            Assert.Equal("no", refused.Error.ErrorMessage);
            // An errCode that is not a number, like "x", is reported as 10004 rather than as the
            // server's code.
            Assert.Equal(10004, XmlParser.ParseNewResult(Reply("<R><result>fail</result><errCode>x</errCode><errMsg/></R>")).Error.ErrorCode);
            // ParseUseAsset reads a root value, and false gives 10004 too; ParseAllowRegister
            // takes its message from msg rather than errMsg.
            Assert.Equal(10004, XmlParser.ParseUseAsset(Reply("<R><root>false</root></R>")).Error.ErrorCode);
            Assert.Equal("closed", XmlParser.ParseAllowRegister(Reply("<R><result>fail</result><msg>closed</msg></R>")).Error.ErrorMessage);
        }

        [Fact]
        public void CacheHandsOnOnlyNewItemsAndForgetsThoseThatLeft()
        {
            var cache = new DataCache();
            AdReward2 Reward(string id) => new AdReward2 { Id = id };

            // Trace: [a,b] gives both as new; [b,c] gives only c; then [a] gives a again, since a
            // was dropped when it was missing from the second list.
            Assert.Equal(2, cache.GetDistinct(new List<AdReward2> { Reward("a"), Reward("b") }).Count);
            var second = cache.GetDistinct(new List<AdReward2> { Reward("b"), Reward("c") });
            Assert.Equal("c", Assert.Single(second).Id);
            Assert.Single(cache.GetDistinct(new List<AdReward2> { Reward("a") }));
            // A list whose items are not of the cached kind throws InvalidCastException rather
            // than being ignored.
            Assert.Throws<InvalidCastException>(() => cache.GetDistinct(new List<string> { "x" }));
        }

        [Fact]
        public void ErrorsArePackagedAsTheRequestedResult()
        {
            var error = new AsyncError2(10002, "Can not connect server", null);

            // Package builds a failed result of the asked type around the same error; a type it
            // cannot build, like the one below, throws InvalidCastException.
            Assert.False(AsyncResult.Package<IAsyncResult>(error).IsCompleted);
            Assert.Same(error, AsyncResult.Package<SeldaLor.User.NewAccountAsyncResult2>(error).Error);
            Assert.Throws<InvalidCastException>(() => AsyncResult.Package<AdRewardsAsyncResultLike>(error));
        }

        /// <summary>
        /// Stands for an IAsyncResult type that Package does not support.
        /// </summary>
        sealed class AdRewardsAsyncResultLike : IAsyncResult
        {
            public bool IsCompleted => false;
            AsyncError2 IAsyncResult.Error => null;
        }

        [Fact]
        public void RequestsWithARepeatedKeyAreNotBuiltAndGoodsCountMustBePositive()
        {
            var data = new HttpRequestData("http://127.0.0.1/x");
            data.HttpArgs.Add(new HttpArg("Key", "1"));
            data.HttpArgs.Add(new HttpArg("Key", "2"));

            // Two args named Key make CreateUri give null instead of a query with both.
            Assert.Null(data.CreateUri());
            // The DigitalGoodsCount setter refuses 0 with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new StoreNavigationCommand { DigitalGoodsCount = 0 });
        }

        [Fact]
        public void TheSignReadFromTheQueryIsTheOneSigned()
        {
            // Runs 40 builds with values 0 to 39; each time the sign in the query must match one
            // recomputed from the other fields.
            for (int i = 0; i < 40; i++)
            {
                var data = new HttpRequestData("http://127.0.0.1/x");
                data.HttpArgs.Add(new HttpArg("Value", i.ToString()));
                // Split('=', 2) keeps any '=' inside an encoded value with the value.
                var pairs = data.CreateUri().Query.TrimStart('?').Split('&').Select(p => p.Split('=', 2)).ToList();
                var args = pairs.Where(p => p[0] != "sign").Select(p => new HttpArg(p[0], WebUtility.UrlDecode(p[1]))).ToList();

                // The expected sign is computed over the decoded args with the app key joined to
                // the request URL, and compared with the decoded sign field.
                Assert.Equal(new HttpSignature(args, ApplicationManager2.Info.Key + "http://127.0.0.1/x").Sign(), WebUtility.UrlDecode(pairs.Single(p => p[0] == "sign")[1]));
            }
        }

        [Fact]
        public void NamesAndMailAddressesAreReadAsPeopleWriteThem()
        {
            // With ignoreCase true lower-case names parse; with false the same "banner" throws
            // FormatException.
            Assert.Equal(AdType.Banner, EnumConverter.Convert<AdType>("banner", true));
            Assert.Equal(CurrencyKind.USD, EnumConverter.Convert<CurrencyKind>("usd", true));
            Assert.Throws<FormatException>(() => EnumConverter.Convert<AdType>("banner", false));

            // Domains with several dotted parts pass; a domain with no dot fails.
            Assert.True(StrHelper.IsValidEmail("me@mail.example.studio"));
            Assert.True(StrHelper.IsValidEmail("me@x.example.com"));
            Assert.False(StrHelper.IsValidEmail("me@example"));
        }
    }
}
