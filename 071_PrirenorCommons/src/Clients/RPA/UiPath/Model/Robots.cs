/*
 * Carries one robot record as Json.NET reads and writes it, with each property bound to a JSON
 * name spelled the same way and its attributes setting whether the key must be present, may be
 * null or takes a default.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Prirenor.Commons.Clients.RPA.UiPath.Model
{
    public class Robots
    {
        /// <summary>
        /// A null LicenseKey is left out when serializing, and a null in the JSON leaves the
        /// property untouched when deserializing.
        /// </summary>
        [JsonProperty(PropertyName = "LicenseKey", NullValueHandling = NullValueHandling.Ignore)]

        public string LicenseKey { get; set; }

        /// <summary>
        /// Required.AllowNull makes the key mandatory when deserializing: it may hold null, but a
        /// JSON object without MachineName makes Json.NET throw a JsonSerializationException. Each
        /// other AllowNull property follows the same rule.
        /// </summary>
        [JsonProperty(PropertyName = "MachineName", Required = Required.AllowNull)]

        public string MachineName { get; set; }

        [JsonProperty(PropertyName = "MachineId", Required = Required.AllowNull)]

        public int? MachineId { get; set; }

        [JsonProperty(PropertyName = "Name", Required = Required.AllowNull)]

        public string Name { get; set; }

        [JsonProperty(PropertyName = "Username", Required = Required.AllowNull)]

        public string Username { get; set; }

        [JsonProperty(PropertyName = "ExternalName")]

        public string ExternalName { get; set; }

        [JsonProperty(PropertyName = "Description", Required = Required.AllowNull)]

        public string Description { get; set; }

        [JsonProperty(PropertyName = "Version")]

        public string Version { get; set; }

        [JsonProperty(PropertyName = "Type", Required = Required.AllowNull)]

        public string Type { get; set; }

        [JsonProperty(PropertyName = "HostingType", Required = Required.AllowNull)]

        public string HostingType { get; set; }

        [JsonProperty(PropertyName = "ProvisionType")]

        public string ProvisionType { get; set; }

        [JsonProperty(PropertyName = "Password", Required = Required.AllowNull)]

        public string Password { get; set; }

        [JsonProperty(PropertyName = "CredentialStoreId")]

        public int? CredentialStoreId { get; set; }

        [JsonProperty(PropertyName = "UserId")]

        public int UserId { get; set; }

        /// <summary>
        /// Populate with DefaultValue(true) sets Enabled to true when the key is absent from the
        /// JSON, where a plain bool would otherwise stay false; the value is still written when
        /// serializing.
        /// </summary>
        [JsonProperty(PropertyName = "Enabled", DefaultValueHandling = DefaultValueHandling.Populate, Required = Required.Default), DefaultValue(true)]

        public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "CredentialType", Required = Required.AllowNull)]

        public string CredentialType { get; set; }

        [JsonProperty(PropertyName = "RobotEnvironments", Required = Required.AllowNull)]

        public string RobotEnvironments { get; set; }

        /// <summary>
        /// With no default attribute, a missing IsExternalLicensed key leaves the property false.
        /// </summary>
        [JsonProperty(PropertyName = "IsExternalLicensed")]

        public bool IsExternalLicensed { get; set; }

        [JsonProperty(PropertyName = "Id", Required = Required.AllowNull)]

        public int Id { get; set; }

        [JsonProperty(PropertyName = "ExecutionSettings", Required = Required.AllowNull)]

        public string ExecutionSettings { get; set; }
    }
}
