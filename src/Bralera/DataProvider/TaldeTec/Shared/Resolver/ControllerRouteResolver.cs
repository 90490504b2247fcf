/*
 * Resolves API paths for model types from the annotation's Version and Route. Get and Delete
 * append an action segment, while Insert and Update return the bare base route, so those two share
 * one path.
 */
using System;
using System.Linq;
using System.Reflection;
using Bralera.DataProvider.TaldeTec.Shared.Helpers.DataAnnotation;
using Bralera.DataProvider.TaldeTec.Shared.Model;

namespace Bralera.DataProvider.TaldeTec.Shared.Resolver
{
    /// <summary>
    /// Builds web API route strings for model types from their ObdevexModelAnnotation, in the
    /// form "api/{Version}/{Route}".
    /// </summary>
    public static class ControllerRouteResolver
    {
        public static string Get<T>() where T : TaldeTecObject
        {
            // With a base route of api/{Version}/{Route}, the result is api/{Version}/{Route}/get.
            return string.Join("/", ControllerBaseRoute<T>(), "get");
        }

        public static string Delete<T>() where T : TaldeTecObject
        {
            return string.Join("/", ControllerBaseRoute<T>(), "delete");
        }

        public static string Insert<T>() where T : TaldeTecObject
        {
            // string.Join over a single value returns that value unchanged.
            return string.Join("/", ControllerBaseRoute<T>());
        }

        public static string Update<T>() where T : TaldeTecObject
        {
            return string.Join("/", ControllerBaseRoute<T>());
        }

        /// <summary>
        /// Has no TaldeTecObject constraint, so it accepts any type.
        /// </summary>
        public static string ControllerBaseRoute<T>()
        {
            return ControllerBaseRoute(typeof(T));
        }

        public static string ControllerBaseRoute(Type type)
        {
            var modelInfo = ResolveObdeVexModelAnnotation(type);

            return string.Join("/", "api", modelInfo.Version, modelInfo.Route);
        }

        private static ObdevexModelAnnotation ResolveObdeVexModelAnnotation(Type type)
        {
            var annotation = type.GetCustomAttribute<ObdevexModelAnnotation>();

            // An unannotated type fails here with ArgumentOutOfRangeException instead of yielding
            // a partial route.
            if(annotation == null)
                throw new ArgumentOutOfRangeException("modelInfo");

            return annotation;
        }
    }
}
