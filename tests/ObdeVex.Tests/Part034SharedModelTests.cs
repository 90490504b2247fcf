/*
 * Checks the resolver that maps each model type to its web API route, and the helpers that read a
 * value through a member expression and test an optional argument list for emptiness.
 */
using System;
using System.Linq.Expressions;
using Bralera.DataProvider.TaldeTec.Shared.Helpers;
using Bralera.DataProvider.TaldeTec.Shared.Model;
using Bralera.DataProvider.TaldeTec.Shared.Resolver;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part034SharedModelTests
    {
        [Fact]
        public void ModelsHaveTheirWebApiRoutes()
        {
            // Get and Delete add an action segment to the model's base route; Insert and Update
            // return the base route alone.
            Assert.Equal("api/V1/patient/get", ControllerRouteResolver.Get<TaldeTecPatient>());
            Assert.Equal("api/V1/session/delete", ControllerRouteResolver.Delete<TaldeTecSession>());
            Assert.Equal("api/V1/test", ControllerRouteResolver.Insert<TaldeTecTest>());
            Assert.Equal("api/V1/test", ControllerRouteResolver.Update<TaldeTecTest>());
            Assert.Throws<ArgumentOutOfRangeException>(() => ControllerRouteResolver.ControllerBaseRoute(typeof(TaldeTecOperation)));
        }

        [Fact]
        public void ModelHelpersReadMembersAndEmptyLists()
        {
            TaldeTecUser user = new TaldeTecUser { Name = "Ann" };
            MemberExpression member = Expression.Property(Expression.Constant(user), nameof(TaldeTecUser.Name));
            Assert.Equal("Ann", ExpressionHelper<string>.GetValueFromMemberExpression(member));

            TaldeTecOperation operation = new TaldeTecOperation();
            // No arguments give an empty params array and an explicit null gives null; both count
            // as empty.
            Assert.True(operation.IsCollectionNullOrEmpty<int>());
            Assert.True(operation.IsCollectionNullOrEmpty<int>(null));
            Assert.False(operation.IsCollectionNullOrEmpty(1));
        }
    }
}
