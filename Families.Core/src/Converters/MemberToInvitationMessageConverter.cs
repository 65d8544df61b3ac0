/*
 * Builds an invitation sentence for a member by putting Member.Name into the localized "Message"
 * template. The template is looked up once, lazily, for each converter instance.
 */
using System;
using Families.Core.Extensions;
using Families.Core.Helpers;
using Families.Core.Models;
using MvvmCross.Platform.Converters;

namespace Families.Core.Converters
{
    public class MemberToInvitationMessageConverter : MvxValueConverter<Member, string>
    {
        private readonly Lazy<string> _invitationMessage;

		public MemberToInvitationMessageConverter()
		{
            _invitationMessage = new Lazy<string>(() => LocalizationHelper.GetLocalizedText(typeof(MemberToInvitationMessageConverter), "Message"));
		}
        	
        protected override string Convert(Member value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The template's {0} placeholder receives the name, and a null Member throws before
            // any formatting happens.
            return string.Format(_invitationMessage.Value, value.Name);
        }    
    }
}
