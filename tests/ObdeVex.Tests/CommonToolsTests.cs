/*
 * Tests for the shared helpers: a task queue, a rule-based value resolver, text and enum helpers,
 * frequency labels, date ranges written to a string and read back, and certificate providers. Each
 * test builds its own objects and checks only their results, so the tests share no state and may
 * run in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ObdeVex.Common.Tools;
using ObdeVex.Common.Tools.Providers;
using Xunit;

namespace ObdeVex.Tests
{
    public class CommonToolsTests
    {
        [Fact]
        public async Task TaskQueueRunsWorkInOrderAndClearQueueSkipsWaitingWork()
        {
            var queue = new TaskQueue();
            var order = new List<int>();
            // The first job waits on this source, which keeps the queue busy so the second job is
            // still waiting when ClearQueue runs.
            var release = new TaskCompletionSource<bool>();

            Task<int> first = queue.Enqueue(async ct => { await release.Task; order.Add(1); return 1; });
            Task<int> second = queue.Enqueue(() => { order.Add(2); return 2; });
            // Clearing happens while the first job is running, so only the second job, still
            // waiting, is dropped.
            queue.ClearQueue();
            Task<int> third = queue.Enqueue(() => { order.Add(3); return 3; });
            release.SetResult(true);

            // The dropped job's task still completes, with the default value 0, but its body never
            // runs; the first job finishes and the job queued after the clear runs normally.
            Assert.Equal(new[] { 1, 0, 3 }, await Task.WhenAll(first, second, third));
            Assert.Equal(new[] { 1, 3 }, order);
        }

        [Fact]
        public void ValueResolverPicksTheFirstMatchingRuleSetAndThrowsWhenNoneMatches()
        {
            var resolver = new ValueResolver<string, int>();
            // Rule sets are tried in the order they were registered: 4 meets both rules and
            // "small" wins, 12 meets only "even", and 13 meets neither.
            resolver.Register("small").AddRule(x => x < 10);
            resolver.Register("even").AddRule(x => x % 2 == 0);

            Assert.Equal("small", resolver.ResolveFirstMatch(4));
            Assert.Equal("even", resolver.ResolveFirstMatch(12));
            // No match throws from ResolveFirstMatch, while TryResolveFirstMatch returns false
            // instead.
            Assert.Throws<InvalidOperationException>(() => resolver.ResolveFirstMatch(13));
            Assert.False(resolver.TryResolveFirstMatch(13, out _));
        }

        [Fact]
        public void TextHelpers()
        {
            Assert.Equal("Hello world", TextTools.GetAsPascalCase("hELLO wORLD"));
            Assert.Equal("@b.c", TextTools.GetProviderFromEmail("a@b.c"));
            Assert.False(TextTools.IsValidEmail(null));
            Assert.Equal("a b", TextTools.RemoveExtraSpaces("  a   b "));
            Assert.Equal(DayOfWeek.Friday, "friday".ToEnum<DayOfWeek>());
            // Mask keeps 2 leading and 2 trailing characters and puts the mask string once in
            // place of the five between them; "123" is too short for 2 plus 2, so it throws.
            Assert.Equal("12*89", "123456789".Mask(2, 2, "*"));
            Assert.Throws<ArgumentException>(() => "123".Mask(2, 2, "*"));
        }

        [Fact]
        public void FrequencyLabels()
        {
            // From 1000 up, the label gives the thousands, then K, then the remainder digit: 12500
            // becomes 12K5Hz; the short form leaves out the Hz suffix.
            Assert.Equal("500Hz", Utils.FrequencyString(500));
            Assert.Equal("1KHz", Utils.FrequencyString(1000));
            Assert.Equal("12K5Hz", Utils.FrequencyString(12500));
            Assert.Equal("1K5", Utils.FrequencyStringShort(1500u));
        }

        [Fact]
        public void DateRangeIsReadBackAsWritten()
        {
            var start = new DateTime(2020, 3, 4, 13, 5, 6);
            var end = new DateTime(2021, 1, 2, 8, 0, 0);

            DateRange range = DateRange.FromString(new DateRange(start, end).ToString());
            Assert.Equal(start, range.StartDate);
            Assert.Equal(end, range.EndDate);

            // A range with no end date is read back with DateTime.MaxValue as its end.
            DateRange openEnded = DateRange.FromString(new DateRange(start, null).ToString());
            Assert.Equal(DateTime.MaxValue, openEnded.EndDate);

            // The DateRange in FilteredHeaders is a separate type and is checked for the same
            // round trip.
            var newer = ObdeVex.Common.Tools.FilteredHeaders.DateRange.FromString(new ObdeVex.Common.Tools.FilteredHeaders.DateRange(start, end).ToString());
            Assert.Equal(end, newer.EndDate);
        }

        [Fact]
        public void CertificateProvidersLoadAPfxAndACer()
        {
            string folder = TestCertificate.NewFolder();

            var publicKey = new PublicKeyCertificateProvider(File.ReadAllBytes(Path.Combine(folder, "cert.cer")));
            Assert.False(publicKey.GetCertificate().HasPrivateKey);
            using (var privateKey = new PrivateKeyCertificateProvider(File.ReadAllBytes(Path.Combine(folder, "cert.pfx")), "secret"))
            {
                Assert.True(privateKey.GetCertificate().HasPrivateKey);
                // Matching thumbprints show that both files hold one certificate; only the pfx
                // provider is disposable, so only it sits in a using block.
                Assert.Equal(publicKey.GetCertificate().Thumbprint, privateKey.GetCertificate().Thumbprint);
            }
        }
    }
}
