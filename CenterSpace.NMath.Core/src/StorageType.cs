namespace CenterSpace.NMath.Core {

    /// <summary>
    /// Determines how well structured matrices are stored.
    /// When manipulating matrces in NMath, the concept of column
    /// major or row major is hidden from you.  However, you sometimes
    /// may need to call an external C-language native function, passing
    /// <b>NMath</b> matrix contents. In such cases you will need to find
    /// out what the storage order is.
    /// </summary>
    public enum StorageType {
        /// <summary>
        /// In a column-major ordered matrix each the elements of each
        /// column are stored contiguously.
        /// </summary>
        ColumnMajor = 0,
        /// <summary>
        /// In a row-major ordered matrix each the elements of each
        /// row are stored contiguously.
        /// </summary>
        RowMajor = 1
    };
}
