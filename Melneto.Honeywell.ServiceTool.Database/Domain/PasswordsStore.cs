/*
 * Resolves a password id to its Parameter, its level or its value, with each method first reading
 * the Passwords row for that id. A null id or a missing row gives null for the parameter and 0 for
 * the level and value. The returned Parameter comes with its ComRecipe and value enum loaded, and
 * with the enum choices when an enum exists.
 */
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
    public class PasswordsStore : StoreBase<IServiceToolDbContext>, IPasswordsStore
    {
        public Parameter GetPasswordParameter(int? passwordId)
        {
            // A null id returns straight away, before any database access.
            if (passwordId == null)
            {
                return null;
            }

            var password = Context.Passwords.GetOne(passwordId);

            if (password == null)
            {
                return null;
            }

            // The parameter is found through the password row's ParameterId, so all three null
            // checks must pass before the child data is loaded.
            var passwordParameter = Context.Parameters.GetOne(cr => cr.Id == password.ParameterId);

            if (passwordParameter == null)
            {
                return null;
            }

            Context.LoadChildren(passwordParameter, x => x.ComRecipe);
            Context.LoadChildren(passwordParameter, x => x.ParameterValueEnum);

            // Enum choices are loaded only when the parameter has a value enum.
            if (passwordParameter.ParameterValueEnum != null)
            {
                Context.LoadChildren(passwordParameter.ParameterValueEnum, x => x.ParameterValueEnumChoices);
            }

            return passwordParameter;
        }

        /// <summary>
        /// Get password level.
        /// </summary>
        /// <param name="passwordId">The password id.</param>
        public int GetPasswordLevel(int? passwordId)
        {
            if (passwordId == null)
            {
                return 0;
            }

            var password = Context.Passwords.GetOne(passwordId);

            // Both a null id and an id with no stored password give 0, so callers cannot tell them
            // apart from a stored level of 0.
            return password?.Level ?? 0;
        }

        /// <summary>
        /// Get password value.
        /// </summary>
        /// <param name="passwordId">The password id.</param>
        public double GetPasswordValue(int? passwordId)
        {
            if (passwordId == null)
            {
                return 0;
            }

            var password = Context.Passwords.GetOne(passwordId);

            // As with the level, a missing password gives 0, which looks the same as a stored
            // value of 0.
            return password?.PasswordValue ?? 0;
        }
    }
}
