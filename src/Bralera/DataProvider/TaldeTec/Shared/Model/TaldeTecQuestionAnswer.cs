/*
 * Records one question asked in a session and its answer, keeping the question number and text
 * along with both an AudibaseAnswer value and free answer text.
 */
using System;
using Bralera.DataProvider.TaldeTec.Shared.Enums;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "questions-answers", "QuestionsAnswers", true)]
    public class TaldeTecQuestionAnswer : TaldeTecObject
    {
        public Guid SessionGuid { get; set; }
        public virtual TaldeTecSession Session { get; set; }
        public short QuestionNumber { get; set; }
        public string QuestionText { get; set; }
        public AudibaseAnswer Answer { get; set; }
        public string AnswerText { get; set; }
    }
}
