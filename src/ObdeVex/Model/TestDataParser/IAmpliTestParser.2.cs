using System;

namespace ObdeVex.Model.TestDataParser
{
    /// <summary>
    /// Interface that AmpliParsers need to implement to be able to import <see cref="ITest"/>s
    /// from and to byte array records.
    /// </summary>
    public interface IAmpliTestParser
    {
        /// <summary>
        /// Gets whether the implementor can parse the provided data packet into its target test 
        /// object.
        /// </summary>
        /// <remarks>
        /// No exception is thrown when a source types is unknown.
        /// </remarks>
        /// <param name="data">A data buffer packet of data bytes.</param>
        /// <returns>
        /// True iff the implementing type recognises and can successfully parse the 
        /// specified input data into its own test type.
        /// </returns>
        bool CanParse(byte[] data);

        /// <summary>
        /// Gets whether the implementing class can serialize the specified test object into
        /// binary data.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns></returns>
        bool CanSerialize(object test);

        /// <summary>
        /// Serializes the test into a byte array.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns>The serialized test data.</returns>
        byte[] Serialize(object test);

        /// <summary>
        /// Gets a date stamp from the specified record data bytes.
        /// </summary>
        /// <param name="testRecordData">The test record data.</param>
        /// <param name="testDate">A <see cref="DateTime"/> object that is only 
        /// valid if the method returns <c>true</c>.</param>
        /// <returns><c>true</c> if the specified record data was recognised by the 
        /// implementing class; otherwise <c>false</c>.</returns>
        bool TryGetTestDate(byte[] testRecordData, ref DateTime testDate);

        /// <summary>
        /// Gets the test source type.
        /// </summary>
        /// <param name="data">The test record buffer.</param>
        /// <param name="testSourceType">Type of the test source.</param>
        /// <returns></returns>
        bool TryGetTestSourceType(byte[] data, ref TestSourceType testSourceType);

        /// <summary>
        /// Gets the type of test the implementing class handles.
        /// </summary>
        TestType TestType { get; }

        /// <summary>
        /// Gets test type (i.e. file format) version.
        /// </summary>
        /// <param name="data">The preamble buffer.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        bool TryGetTestVersion(byte[] data, ref Version version);

        /// <summary>
        /// Parses the specified test record data into its own test object. 
        /// </summary>
        /// <typeparam name="T">The output test type to interpret the data as.</typeparam>
        /// <param name="data">The record data.</param>
        /// <param name="test">The test.</param>
        /// <returns><c>true</c> if the data was parsed into a test; otherwise <c>false</c>.</returns>
        bool TryParse<T>(byte[] data, out T test);
    }
}
