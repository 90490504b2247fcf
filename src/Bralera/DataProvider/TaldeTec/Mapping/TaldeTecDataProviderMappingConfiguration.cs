/*
 * AutoMapper setup for this data provider. CreateConfiguration builds a configuration from the
 * profiles found in this assembly, which picks up the patient and user profiles here. The patient
 * map fills the DTO's Id, entity and custom attribute values through resolvers that read data only
 * from a TaldeTecPatient; for null or any other IPatient they fall back to 0, null or an empty
 * list. The user map takes the first examiner and the stored password hash.
 */
using System.Reflection;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.DataTransferObjects;
using Bralera.DataProvider.DataTransferObjects.Patients;
using Bralera.DataProvider.DataTransferObjects.Users;
using AutoMapper;
using System.Linq;
using System.Collections.Generic;

namespace Bralera.DataProvider.TaldeTec.Mapping
{
    public class TaldeTecDataProviderMappingConfiguration
    {
        /// <summary>
        /// The profiles are internal classes. Scanning the assembly finds them without each one
        /// being registered by name.
        /// </summary>
        public static MapperConfiguration CreateConfiguration()
        {
            return new MapperConfiguration(
                cfg => cfg.AddMaps(Assembly.GetAssembly(typeof(TaldeTecDataProviderMappingConfiguration))));
        }
    }
    /// <summary>
    /// Passes the entity through only when it is an TaldeTecPatient; any other IPatient maps to
    /// null.
    /// </summary>
    class TaldeTecPatientResolver : IValueResolver<IPatient, SelectingPatientDTO, IPatient>
    {
        public IPatient Resolve(IPatient source, SelectingPatientDTO destination, IPatient destMember, ResolutionContext context)
        {
            if (source == null)
            {
                return null;
            }

            if (source is TaldeTecPatient databasePatient)
            {
                return databasePatient;
            }

            return null;
        }
    }
    class PatientCustomDataResolver : IValueResolver<IPatient, SelectingPatientDTO, IList<ICustomAttributeValue>>
    {
        public IList<ICustomAttributeValue> Resolve(IPatient source, SelectingPatientDTO destination, IList<ICustomAttributeValue> destMember, ResolutionContext context)
        {
            // Callers always get a list, never null, so the DTO's collection can be enumerated
            // without a check.
            if (source == null)
            {
                return new List<ICustomAttributeValue>();
            }

            if (source is TaldeTecPatient databasePatient)
            {
                if (databasePatient.CustomAttributeValues == null)
                {
                    return new List<ICustomAttributeValue>();
                }
                // A new list is built, so adding to or removing from the DTO's list leaves the
                // entity's own collection as it is.
                return databasePatient.CustomAttributeValues.ToList<ICustomAttributeValue>();
            }

            return new List<ICustomAttributeValue>();
        }
    }
    class PatientsMappingProfile : Profile
    {
        public PatientsMappingProfile()
        {
            // ReverseMap adds the DTO-to-IPatient direction. The three resolvers run only when
            // mapping from IPatient to the DTO.
            CreateMap<IPatient, SelectingPatientDTO>()
                .ForMember(destination => destination.Id, source => source.MapFrom<TryRetrieveIdResolver>())
                .ForMember(destination => destination.DatabasePatient, source => source.MapFrom<TaldeTecPatientResolver>())
                .ForMember(destination => destination.CustomAttributeValues, source => source.MapFrom<PatientCustomDataResolver>())
                .ReverseMap();

            // A separate map to the concrete entity type, used when a DTO must become a
            // TaldeTecPatient rather than just any IPatient.
            CreateMap<SelectingPatientDTO, TaldeTecPatient>();

        }
    }
    /// <summary>
    /// Patients that are not TaldeTecPatient have no database Id and map to 0.
    /// </summary>
    class TryRetrieveIdResolver : IValueResolver<IPatient, SelectingPatientDTO, int>
    {
        public int Resolve(IPatient source, SelectingPatientDTO destination, int destMember, ResolutionContext context)
        {
            if (source == null)
            {
                return 0;
            }

            if (source is TaldeTecPatient databasePatient)
            {
                return databasePatient.Id;
            }

            return 0;
        }
    }
    class UsersMappingProfile : Profile
    {
        public UsersMappingProfile()
        {
            // A user with several examiners maps only the first one; with none, Examiner is null.
            // Password carries the stored hash, not a plain-text password.
            CreateMap<IUser, SelectingUserDTO>()
                .ForMember(x => x.Examiner, source => source.MapFrom(d => d.Examiners.FirstOrDefault()))
                .ForMember(x => x.Password, source => source.MapFrom(d => d.PasswordHash))
                .ReverseMap();
        }
    }
}
