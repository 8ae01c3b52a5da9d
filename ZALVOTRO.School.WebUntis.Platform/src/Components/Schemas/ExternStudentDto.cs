/*
 * Maps one student record between JSON and a C# object through System.Text.Json, binding each
 * property to its JSON key with JsonPropertyName. Gender is read through GenderConverter, and the
 * class assignment, address, user and student attributes become their own nested schema types.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZALVOTRO.School.WebUntis.Platform.Converter;

namespace ZALVOTRO.School.WebUntis.Platform.Components.Schemas
{
    /// <summary>
    /// Turns off the analyzer rule that reports a type name matching a namespace name.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1724:TypeNamesShouldNotMatchNamespaces",
        Justification = "Camel Case Sensitive."
    )]
    public class ExternStudentDto
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        /// <summary>
        /// DateLastModified and the other non-nullable value types fall back to their defaults when
        /// the field is missing.
        /// </summary>
        [JsonPropertyName("dateLastModified")]
        public DateTime DateLastModified { get; set; }

        [JsonPropertyName("externKey")]
        public string? ExternKey { get; set; }

        [JsonPropertyName("nationalId")]
        public string? NationalId { get; set; }

        [JsonPropertyName("catalogNumber")]
        public long CatalogNumber { get; set; }

        [JsonPropertyName("attestationRequirement")]
        public bool AttestationRequirement { get; set; }

        /// <summary>
        /// Date-only fields use DateOnly, so these values carry no time or time zone.
        /// </summary>
        [JsonPropertyName("attestationRequirementSince")]
        public DateOnly? AttestationRequirementSince { get; set; }

        [JsonPropertyName("compulsorySchooling")]
        public bool CompulsorySchooling { get; set; }

        [JsonPropertyName("adult")]
        public bool Adult { get; set; }

        [JsonPropertyName("active")]
        public bool Active { get; set; }

        /// <summary>
        /// The JSON key is all lowercase, so the attribute is what links it to ForeName.
        /// </summary>
        [JsonPropertyName("forename")]
        public string? ForeName { get; set; }

        /// <summary>
        /// LastName and ShortName are required members, while ForeName may be null.
        /// </summary>
        [JsonPropertyName("lastName")]
        public required string LastName { get; set; }

        [JsonPropertyName("shortName")]
        public required string ShortName { get; set; }

        /// <summary>
        /// Nullable, so an absent gender key leaves the property null.
        /// </summary>
        [JsonPropertyName("gender")]
        [JsonConverter(typeof(GenderConverter))]
        public ZALVOTRO.Contact.Gender? Gender { get; set; }

        /// <summary>
        /// The property name differs from its JSON key "birthDate", so renaming it is safe only
        /// while the attribute stays.
        /// </summary>
        [JsonPropertyName("birthDate")]
        public DateOnly? Birthday { get; set; }

        [JsonPropertyName("entryDate")]
        public DateOnly? EntryDate { get; set; }

        [JsonPropertyName("exitDate")]
        public DateOnly? ExitDate { get; set; }

        [JsonPropertyName("text")]
        public string? Text { get; set; }

        /// <summary>
        /// Neither required nor initialized, so this stays null when the key is absent, despite the
        /// non-nullable type; User and StudentAttributes behave the same way.
        /// </summary>
        [JsonPropertyName("classAssignment")]
        public ClassAssignment ClassAssignment { get; set; }

        /// <summary>
        /// Unlike the other nested objects, the address is declared nullable.
        /// </summary>
        [JsonPropertyName("address")]
        public PersonAddress? Address { get; set; }

        [JsonPropertyName("user")]
        public ExternUser User { get; set; }

        [JsonPropertyName("studentAttributes")]
        public StudentAttributes StudentAttributes { get; set; }

    }
}
