/*
 * Holds a user's account details as an immutable value whose equality and hash cover all seven
 * strings, so two instances with the same text count as equal.
 */
namespace CalleTro.Settings.Contracts.Dtos;

public sealed class AccountSettingsDto: IEquatable<AccountSettingsDto>
{
	public string DisplayName { get; }
	public string FirstName { get; }
	public string LastName { get; }
	public string Country { get; }
	public string Email { get; }
	public string PhoneNumber { get; }
	public string PhoneCountryCode { get; }

	/// <summary>
	/// Leaves every property null, since get-only properties can be assigned only in a constructor.
	/// </summary>
	public AccountSettingsDto() { }
	public AccountSettingsDto(string displayName, string firstName, string lastName,
		string country, string email, string phoneNumber, string phoneCountryCode)
	{
		DisplayName = displayName;
		FirstName = firstName;
		LastName = lastName;
		Country = country;
		Email = email;
		PhoneNumber = phoneNumber;
		PhoneCountryCode = phoneCountryCode;
	}

	/// <summary>
	/// Compares field by field with ordinal string equality; null on both sides counts as equal.
	/// </summary>
	public bool Equals(AccountSettingsDto? other)
	{
		if (other == null)
		{
			return false;
		}

		if(ReferenceEquals(this, other))
		{
			return true;
		}

		return
			DisplayName == other.DisplayName &&
			FirstName == other.FirstName &&
			LastName == other.LastName &&
			Country == other.Country &&
			Email == other.Email &&
			PhoneNumber == other.PhoneNumber &&
			PhoneCountryCode == other.PhoneCountryCode;
	}

	public override bool Equals(object? obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (ReferenceEquals(this, obj))
		{
			return true;
		}
		// Exact type match; because the class is sealed, this rejects only objects of other types.
		if(obj.GetType() != GetType())
		{
			return false;
		}
		return Equals((AccountSettingsDto)obj);
	}

	/// <summary>
	/// Combines the same seven fields that Equals compares, so equal instances always hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCode.Combine(
			DisplayName,
			FirstName,
			LastName,
			Country,
			Email,
			PhoneNumber,
			PhoneCountryCode
		);
	}
}
