/*
 * Checks that SuggestionsAggregator keeps only the latest value set for each suggestion field, and
 * returns an empty string rather than null for a field never set.
 */
using Bralera.Common.Controls.SuggestionTextBox;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part015SuggestionTests
    {
        [Fact]
        public void AggregatorKeepsTheLastValueOfEachFieldAndGivesEmptyForAnUnknownOne()
        {
            var aggregator = new SuggestionsAggregator();

            aggregator.SetValue(SuggestionFieldsNames.PatientDetailsCompanyName, "Acme");
            // A second value for the same field replaces the first.
            aggregator.SetValue(SuggestionFieldsNames.PatientDetailsCompanyName, "Initech");
            aggregator.SetValue(SuggestionFieldsNames.PatientDetailsJobTitle, "Welder");

            Assert.Equal("Initech", aggregator.GetValue(SuggestionFieldsNames.PatientDetailsCompanyName));
            Assert.Equal("Welder", aggregator.GetValue(SuggestionFieldsNames.PatientDetailsJobTitle));
            Assert.Equal(string.Empty, aggregator.GetValue(SuggestionFieldsNames.PatientDetailsDepartment));
        }
    }
}
