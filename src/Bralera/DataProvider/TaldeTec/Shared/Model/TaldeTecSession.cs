/*
 * Groups the tests and question answers of one session with its name, description and image. The
 * patient and examiner are each linked by a navigation property and a nullable GUID.
 */
using System;
using System.Collections.Generic;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;

namespace Bralera.DataProvider.TaldeTec.Shared.Model
{
    [ObdevexModelAnnotation(VersioningMarker.V1, "session", "Sessions", true)]
    public class TaldeTecSession : TaldeTecObject, ISession
    {
        public virtual TaldeTecExaminer Examiner { get; set; }
        public string Description { get; set; }
        public Guid? ExaminerGuid { get; set; }
        public string Image { get; set; }
        public Guid ModuleId { get; set; }
        public string Name { get; set; }
        public virtual TaldeTecPatient Patient { get; set; }
        public bool AudibaseImported { get; set; }
        public Guid? PatientGuid { get; set; }
        public string ReasonForDeletion { get; set; }

        /// <summary>
        /// Not initialised, so Tests and QuestionsAnswers stay null until set.
        /// </summary>
        public IEnumerable<TaldeTecTest> Tests { get; set; }
        public IEnumerable<TaldeTecQuestionAnswer> QuestionsAnswers { get; set; }
    }
}
