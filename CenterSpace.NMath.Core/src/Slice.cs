using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// Enumeration specifying special positions within a indexable object.
    /// </summary>
    public enum EndPoint {
        /// <summary>
        /// This shares the value -1 with Position.End, so either can stand for the last index.
        /// </summary>
        End = -1
    }


    /// <summary>
    /// The <c>Slice</c> class represents a list of element index 
    /// positions within an <c>IEnumerable</c> object.  <c>Slices</c>
    /// are used when calling indexers on collections.
    /// </summary>
    /// <remarks>
    /// <para>A slice is defined by a starting element, a number of elements and a
    /// stride.  A positive stride moves "up" through the list of elements starting 
    /// from the start element.  A negative stride moves back through the list, 
    /// starting from the start element, for example: <blockquote>
    /// <code>DoubleVector v = new DoubleVector(new double[] { 1.0, 2.0, 3.0 });
    /// Slice s1 = new Slice(0, 3, 1);
    /// DoubleVector v1 = v[s1]; // v1 = { 1.0, 2.0, 3.0 };
    /// Slice s2 = new Slice(2, 3, -1);
    /// DoubleVector v2 = v[s2]; // v2 = { 3.0, 2.0, 1.0 };
    /// Slice s3 = new Slice(2, 2, -2);
    /// DoubleVector v3 = v[s3]; // v3 = { 3.0, 1.0 }</code></blockquote></para>
    /// <para>You can also use <c>Slice</c> objects with multidimensional collections
    /// for example: <blockquote>
    /// <code>DoubleMatrix m = new DoubleMatrix(new double[,] 
    ///       {{1, 2, 3.0},
    ///        {4.0, 5.0, 6.0}});
    /// // extract second row
    /// Slice rows = new Slice(1, 1);
    /// Slice cols = new Slice(0, 3); 
    /// DoubleMatrix m1 = m[rows, cols]; // m1 = {{ 4.0, 5.0, 6.0 }}
    /// // extract first and second columns
    /// Slice rows2 = new Slice(0, 2);
    /// Slice cols2 = new Slice(0, 2); 
    /// DoubleMatrix m2 = m[rows2, cols2]; // m2 = {{ 1.0, 2.0 },
    ///                                    //      { 4.0, 5.0 }}</code></blockquote></para>
    /// <para>There are three special values that correspond to positions determined 
    /// relative to the length or size of the collection that we're indexing into.
    /// <list type="table">
    /// <listheader><term>Special Value</term><description>Meaning</description></listheader>
    /// <item><term><c>Position.Start</c></term>
    /// <description>The beginning of the collection, index = 0</description></item>
    /// <item><term><c>EndPoint.End</c> or <c>Position.End</c></term>
    /// <description>The end of the collection, index = length - 1</description></item>
    /// <item><term><c>Position.MidPoint</c></term>
    /// <description>The midpoint of the collection, index = (length + 1) / 2 - 1</description></item>
    /// </list></para>
    /// <para>The stride is the number of steps to take to get to the next index.  
    /// The <see cref="Range"/> class is a <c>Slice</c> that is defined by its 
    /// starting and ending points instead of by a number of elements.
    /// </para>
    /// </remarks>
    [Serializable]
    public class Slice : ISerializable {

        /// <summary>
        /// Constructs an empty slice
        /// </summary>
        protected Slice() {
        }

        /// <summary>
        /// Constructs a slice.
        /// </summary>
        /// <param name="start">The element index of the starting point.</param>
        /// <param name="numElements">The number of elements in the slice.</param>
        public Slice(int start, int numElements)
            : this(start, numElements, DEFAULT_STRIDE) {
        }

        /// <summary>
        /// Constructs an slice.
        /// </summary>
        /// <param name="start">The element index of the starting point.</param>
        /// <param name="numElements">The number of elements in the slice.</param>
        /// <param name="stride">The step size.</param>
        public Slice(int start, int numElements, int stride) {
            // Set is virtual. Range overrides it and reads its second argument as an end index
            // rather than a count, so this constructor builds a Slice only when called on Slice
            // itself.
            Set(start, numElements, stride);
        }
        #region ISerializable

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="si">serialization information</param>
        /// <param name="ctx">streaming context</param>
        public Slice(SerializationInfo si, StreamingContext ctx) {
            // Fields are read back directly without passing through Set. A serialized slice that
            // uses special positions (negative start_ or end_) is therefore restored exactly as
            // stored.
            start_ = si.GetInt32(startName_);
            numElements_ = si.GetInt32(numElementsName_);
            stride_ = si.GetInt32(strideName_);
            end_ = si.GetInt32(endName_);
        }
        #endregion //ISerializable

        #region Methods

        /// <summary>
        /// Gets the element index of the starting point.
        /// </summary>
        public int Start {
            get { return start_; }
        }

        /// <summary>
        /// Accesses the ending point.
        /// </summary>
        /// <value>The ending point.</value>
        public int End {
            get { return end_; }
        }

        /// <summary>
        /// The number of elements in the slice.
        /// </summary>
        /// <returns>The number of elements in the slice.</returns>
        public int NumElements {
            get { return numElements_; }
        }

        /// <summary>
        /// Gets the number of elements to skip each time we increment. 
        /// </summary>
        public int Stride {
            get { return stride_; }
        }

        /// <summary>
        /// The <c>Slice</c> that corresponds to all elements.
        /// </summary>
        /// <returns>The <c>Slice</c> that corresponds to all elements.</returns>
        /// <remarks>
        /// <para>Use this static property to select all elements.</para>
        /// </remarks>
        public static Slice All {
            // A new instance is returned on each call, so callers may mutate it without affecting
            // others.
            get {
                // numElements_ holds the negative sentinel End. The real count is only known once
                // Length is given a collection length.
                var all = new Slice {
                    start_ = (int)Position.Start,
                    end_ = (int)Position.End,
                    numElements_ = (int)Position.End,
                    stride_ = 1
                };
                return all;
            }
        }

        /// <summary>
        /// Determines the number of elements in the slice given an amount.
        /// </summary>
        /// <param name="len">The given amount.</param>
        /// <returns>The number of elements in the slice.</returns>
        public virtual int Length(int len) {
            // -1 is left as the result when a branch finds the end unreachable from the start for
            // the given stride. The mid-to-index and index-to-mid branches produce this.
            int length = -1;
            // With no positive collection length, special positions cannot be resolved, so the
            // stored count is returned unchanged. It may itself be a negative sentinel.
            if (len <= 0) {
                length = numElements_;
            } else {
                switch (start_) {
                    case (int)Position.Start: {
                            switch (end_) {
                                case (int)Position.Start:
                                    length = 1;
                                    break;
                                case (int)Position.MidPoint:
                                    // This covers Start to MidPoint. The midpoint index is (len +
                                    // 1) / 2 - 1, for example 4 when len = 10. With stride 2 that
                                    // gives 4 / 2 + 1 = 3 elements: 0, 2 and 4.
                                    length = ((len + 1) / 2 - 1) / stride_ + 1;
                                    break;
                                case (int)Position.End:
                                    // Example: len = 10 and stride 2 give 9 / 2 + 1 = 5 elements:
                                    // 0, 2, 4, 6 and 8.
                                    length = (len - 1) / stride_ + 1;
                                    break;
                                default:
                                    length = numElements_;
                                    break;
                            }
                            break;
                        }
                    case (int)Position.MidPoint: {
                            switch (end_) {
                                case (int)Position.Start:
                                    // The stride is negative when going from MidPoint down to
                                    // Start, so it is negated to count the steps.
                                    length = ((len + 1) / 2 - 1) / -stride_ + 1;
                                    break;
                                case (int)Position.MidPoint:
                                    length = 1;
                                    break;
                                case (int)Position.End:
                                    // len - (len + 1) / 2 is the distance from the midpoint index
                                    // to len - 1. For example, len = 10 gives 5, so stride 1
                                    // yields 6 elements (indices 4 to 9).
                                    length = (len - (len + 1) / 2) / stride_ + 1;
                                    break;
                                default: { // end is between
                                        int mid = (len + 1) / 2 - 1;
                                        // The end must lie on the side of the midpoint that the
                                        // stride moves toward. Otherwise length stays -1.
                                        if ((stride_ > 0 && end_ >= mid) || (stride_ < 0 && end_ <= mid))
                                            length = (end_ - mid) / stride_ + 1;
                                        break;
                                    }
                            }
                            break;
                        }
                    case (int)Position.End: {
                            switch (end_) {
                                case (int)Position.Start:
                                    length = (len - 1) / -stride_ + 1;
                                    break;
                                case (int)Position.MidPoint:
                                    length = (len - (len + 1) / 2) / -stride_ + 1;
                                    break;
                                case (int)Position.End:
                                    length = 1;
                                    break;
                                default:
                                    length = stride_ < 0 ? 
                                        (len - 1 - end_) / -stride_ + 1 : 1;
                                    break;
                            }
                            break;
                        }
                    default: {
                            switch (end_) {
                                case (int)Position.Start:
                                    length = numElements_;
                                    break;
                                case (int)Position.MidPoint: {
                                        int mid = (len + 1) / 2 - 1;
                                        // The midpoint must be reachable from start_ in the
                                        // stride's direction. Otherwise the result stays -1.
                                        if ((stride_ > 0 && mid >= start_) || (stride_ < 0 && mid <= start_))
                                            length = (mid - start_) / stride_ + 1;
                                        break;
                                    }
                                case (int)Position.End:
                                    // A negative stride from start_ runs down to index 0, which
                                    // gives start_ / |stride| + 1 elements. A positive stride
                                    // needs start_ inside the collection, or length stays -1.
                                    if (stride_ < 0)
                                        length = start_ / -stride_ + 1;
                                    else if (len > start_)
                                        length = (len - start_ - 1) / stride_ + 1;
                                    break;
                                default:
                                    length = numElements_;
                                    break;
                            }
                            break;
                        }
                }
            }

            return length;
        }

        /// <summary>
        /// Determines the index of the slice starting element given an amount.
        /// </summary>
        /// <param name="len">The given amount.</param>
        /// <returns>The index of the starting element in the slice.</returns>
        public virtual int Begin(int len) {
            // Explicit non-negative starts pass through unchanged. Only the negative sentinels are
            // resolved against len.
            int start = start_;
            switch (start_) {
                    // start is begin
                case 0:
                    start = 0;
                    break;
                    // start is midpoint
                case (int)Position.MidPoint:
                    // Example: len = 10 gives 4, and len = 9 gives 4 as well.
                    start = (len + 1) / 2 - 1;
                    break;
                    // start is end
                case (int)Position.End:
                    start = len - 1;
                    break;
            }
            return start;
        }

        /// <summary>
        /// Sets a slice through an collection.
        /// </summary>
        /// <param name="start">The element index of the starting point.</param>
        /// <param name="numElements">The number of elements in the slice.</param>
        /// <param name="stride">The step size.</param>
        public virtual void Set(int start, int numElements, int stride) {
            if (start < 0)
                throw new InvalidArgumentException("Start value of " + start +
                                                   " is invalid.  It must be a non-negative integer");

            if (numElements <= 0)
                throw new InvalidArgumentException("Number of elements was " + numElements +
                                               ".  It must be a positive number");

            if (stride == 0)
                throw new InvalidArgumentException("Stride cannot be zero.");

            // The last index touched is start + (n - 1) * stride. Example: start 2, n = 3, stride
            // -1 gives 0. Start 2 with stride -2 and n = 3 gives -2, which is rejected.
            int end = start + (numElements - 1) * stride;
            if (end < 0)
                throw new InvalidArgumentException("Start of " + start
                                                   + ", numElements of " + numElements
                                                   + " and stride of " + stride
                                                   + " would result in a negative ending point.");

            start_ = start;
            numElements_ = numElements;
            stride_ = stride;
            end_ = end;
        }

        /// <summary>
        /// Sets a slice through an collection.
        /// </summary>
        /// <param name="start">The element index of the starting point.</param>
        /// <param name="position">The position value of the ending point: 
        /// <c>Position.Start</c>, <c>Position.End</c> or <c>Position.MidPoint</c>.
        /// </param>
        /// <param name="stride">The step size of the slice.</param>
        /// <example>
        /// <para>In the following example, we create a range from a given element index 
        /// ending at a position described <em>relative</em> to the number of elements in 
        /// a given collection.</para>
        /// <para>This example creates a collection of 10 integers then selects 
        /// elements from its start, with strides. The count of
        /// elements selected in the first example below is 10. The count 
        /// of elements selected in the second example is 3. The count 
        /// of elements selected in the third example is 5: <blockquote>
        /// <code>// use IntVector to hold the indexes for the slice
        /// IntVector v = new IntVector(10);
        /// // initialize v's elements
        /// for (int i = 0; i &lt; v.Length; i++)
        ///   v[i] = i;
        /// Range r1 = new Range(0, Position.End, 1);
        /// IntVector v1 = v[r1]; // v1 = {0,1,2,3,4,5,6,7,8,9}
        /// Range r2 = new Range(0, Position.MidPoint, 2);
        /// IntVector v2 = v[r2]; // v2 = {0,2,4}
        /// Range r3 = new Range(0, Position.End, 2);
        /// IntVector v3 = v[r3]; // v3 = {0,2,4,6,8}</code></blockquote>
        /// </para>
        /// </example>
        public void Set(int start, Position position, int stride)
        {
            if (start < 0)
                throw new InvalidArgumentException("Start value of " + start +
                                                   " is invalid.  It must be a non-negative integer");

            if (stride == 0)
                throw new InvalidArgumentException("Stride cannot be zero.");

            switch (position) {
                case Position.Start: {
                        // A range that ends at Start with a positive stride can only be valid when
                        // start is 0.
                        if (stride > 0 && start > 0)
                            throw new InvalidArgumentException("Stride of " + stride
                                                               + " is invalid."
                                                               + "  Start is greater than end so stride must"
                                                               + " be negative.");

                        end_ = (int)Position.Start;
                        // Example: start 6 with stride -2 gives -6 / -2 + 1 = 4 elements: 6, 4, 2
                        // and 0.
                        numElements_ = -start / stride + 1;
                        break;
                    }
                case Position.MidPoint: {
                        end_ = (int)Position.MidPoint;
                        // The count copies the MidPoint sentinel (-2). The real count is resolved
                        // later by Length.
                        numElements_ = end_;
                        break;
                    }
                default: {   // Position.End
                        if (stride < 0)
                            throw new InvalidArgumentException("Stride of " + stride
                                                               + " is invalid.  "
                                                               + "Start is less than end so stride must be"
                                                               + " positive.");

                        end_ = (int)Position.End;
                        // The count copies the End sentinel (-1), which resolves against the
                        // collection in Length.
                        numElements_ = end_;
                        break;
                    }
            }

            start_ = start;
            stride_ = stride;
        }

        /// <summary>
        /// Sets a slice through an collection.
        /// </summary>
        /// <param name="position">A special index that describes a starting point, i.e.
        /// <c>Position.Start</c>, <c>Position.End</c> or <c>Position.MidPoint</c>.</param>
        /// <param name="end">The element index of the ending point.</param>
        /// <param name="stride">The distance between each pair of elements.</param>
        public void Set(Position position, int end, int stride)
        {
            if (end < 0)
                throw new InvalidArgumentException("End value of " + end +
                                                   " is invalid.  It must be a non-negative integer");

            if (stride == 0)
                throw new InvalidArgumentException("Stride cannot be zero.");

            switch (position) {
                case Position.Start:
                    // Set is virtual. A Range reads its second argument as an end index, so only a
                    // plain Slice needs end converted to an element count.
                    Set(0, this is Range ? end : end / stride + 1, stride);
                    break;

                // No check ties the stride's sign to the side of the midpoint that end lies on.
                // Length returns -1 when the two disagree.
                case Position.MidPoint: {
                        start_ = (int)Position.MidPoint;
                        end_ = end;
                        numElements_ = start_;
                        break;
                    }
                default: {   // Position.End
                        // A start of End with an explicit end index can only move downward, so a
                        // positive stride is rejected.
                        if (stride > 0)
                            throw new InvalidArgumentException("Stride of " + stride
                                                               + " is invalid.  Must be negative.");

                        start_ = (int)Position.End;
                        end_ = end;
                        numElements_ = start_;
                        break;
                    }
            }

            stride_ = stride;
        }

        /// <summary>
        /// Sets a slice through a collection.
        /// </summary>
        /// <param name="position1">A special index that describes the starting position, i.e.
        /// <c>Position.Start</c>, <c>Position.MidPoint</c> or <c>Position.End</c>.</param>
        /// <param name="position2">A special index that describes the ending position, i.e.
        /// <c>Position.Start</c>, <c>Position.MidPoint</c> or <c>Position.End</c>.</param>
        /// <param name="stride">The distance between each pair of elements.</param>
        public void Set(Position position1, Position position2, int stride)
        {
            if (stride == 0)
                throw new InvalidArgumentException("Stride cannot be zero.");

            switch (position1) {
                case Position.Start:
                    Set(0, position2, stride);
                    break;

                // The combination End-to-End sets no stride check, so any non-zero stride is
                // accepted and Length resolves it to 1 element.
                case Position.End: {
                        switch (position2) {
                            case Position.End:
                                start_ = (int)Position.End;
                                end_ = (int)Position.End;
                                break;
                            case Position.MidPoint: {
                                    if (stride > 0)
                                        throw new InvalidArgumentException("Stride of " + stride
                                                                           + " is invalid for a range"
                                                                           + " from end to middle.");

                                    start_ = (int)Position.End;
                                    end_ = (int)Position.MidPoint;
                                    break;
                                }
                            case Position.Start: {
                                    if (stride > 0)
                                        throw new InvalidArgumentException("Stride of " + stride
                                                                           + " is invalid for a range from end"
                                                                           + " to start.");

                                    start_ = (int)Position.End;
                                    end_ = (int)Position.Start;
                                    break;
                                }
                        }
                        break;
                    }

                case Position.MidPoint: {
                        switch (position2) {
                            case Position.Start: {
                                    if (stride > 0)
                                        throw new InvalidArgumentException("Stride of " + stride
                                                                           + " is invalid for a range"
                                                                           + " from middle to start.");

                                    start_ = (int)Position.MidPoint;
                                    end_ = (int)Position.Start;
                                    break;
                                }
                            case Position.End: {
                                    if (stride < 0)
                                        throw new InvalidArgumentException("Stride of " + stride
                                                                           + " is invalid for a range from start"
                                                                           + " to end.");

                                    start_ = (int)Position.MidPoint;
                                    end_ = (int)Position.End;
                                    break;
                                }
                            case Position.MidPoint: {
                                    start_ = (int)Position.MidPoint;
                                    end_ = (int)Position.MidPoint;
                                    break;
                                }
                        }
                        break;
                    }
            }
            stride_ = stride;
            // Every position-to-position slice stores the End sentinel as its count and relies on
            // Length to resolve it. This line runs after the Start case as well, so it overwrites
            // the count set by the nested Set.
            numElements_ = (int)Position.End;
        }
        #endregion // Methods

        #region System.ICloneable Members

        /// <summary>
        /// Creates a copy of this slice.
        /// </summary>
        /// <returns></returns>
        public object Clone() {
            // The object initializer runs in the same class, so the protected fields are copied
            // directly. No validation is repeated.
            var other = new Slice {
                start_ = start_,
                end_ = end_,
                numElements_ = numElements_,
                stride_ = stride_
            };
            return other;
        }

        #endregion //System.ICloneable Members

        #region ISerializable Members

        /// <summary>
        /// GetObjectData
        /// </summary>
        /// <param name="si">serialization information</param>
        /// <param name="ctx">streaming context</param>
        public void GetObjectData(SerializationInfo si, StreamingContext ctx) {
            si.AddValue(startName_, start_);
            si.AddValue(numElementsName_, numElements_);
            si.AddValue(strideName_, stride_);
            si.AddValue(endName_, end_);
        }
        #endregion //ISerializable Members

        #region Fields

        private const string startName_ = "start";
        private const string numElementsName_ = "numElements";
        private const string strideName_ = "stride";
        private const string endName_ = "end";
        // Position in a container where a slice starts
        protected int start_ = (int)Position.Start;
        // The number of elements to be indexed
        protected int numElements_ = (int)Position.End;
        // Amount to increment each time
        protected int stride_ = DEFAULT_STRIDE;
        //Position in a container where a slice ends
        protected int end_ = (int)Position.Start;

        /// <summary>
        /// This is a static field rather than a const. Every class that reads it sees any runtime
        /// change to the default.
        /// </summary>
        protected static int DEFAULT_STRIDE = 1;
        #endregion // Fields

    } // Slice class


    /// <summary>
    /// The <c>Range</c> class represents a range of indexes, allowing use of a special index,
    /// to be used to index elements of an <c>IEnumerable</c> object.
    /// </summary>
    /// <remarks>
    /// <para>In addition to allowing actual index values it also allows
    /// the following special index values:
    /// <list type="bullet">
    /// <item><term>Position.Start</term></item>
    /// <item><term>Position.MidPoint</term></item>
    /// <item><term>Position.End</term></item>
    /// </list>
    /// The following code demonstrates the use of the special index
    /// values.  <c>v1</c> is the same vector as <c>v</c>, <c>v2</c> is <c>v</c> minus the first
    /// element, <c>v3</c> runs from the first element of <c>v</c> to its midpoint:<blockquote>
    /// <code>DoubleVector v = new DoubleVector(9, 15);
    /// DoubleVector v1 = v[Range.All];
    /// DoubleVector v2 = v[new Range(1, Position.End)];
    /// DoubleVector v3 = v[new Range(Position.Start, Position.MidPoint)];</code></blockquote>
    /// </para>
    /// </remarks>
    [Serializable]
    public class Range : Slice {
        /// <summary>
        /// Constructs an empty range.
        /// </summary>
        private Range()
            : base() {
        }

        /// <summary>
        /// Constructs a range.
        /// </summary>
        /// <param name="start">The element index of the starting point of the range.</param>
        /// <param name="end">The element index of the end point of the range.
        /// </param>
        public Range(int start, int end)
            : this(start, end, DEFAULT_STRIDE) {
        }

        /// <summary>
        /// Constructs a range.
        /// </summary>
        /// <param name="start">The element index of the starting point of the range.</param>
        /// <param name="end">The element index of the end point of the range.
        /// </param>
        /// <param name="stride">The distance between each pair of elements.</param>
        public Range(int start, int end, int stride) {
            Set(start, end, stride);
        }

        /// <summary>
        /// Constructs a range.
        /// </summary>
        /// <param name="start">The element index of the starting point of the range.</param>
        /// <param name="position">The end point of the range, a special index
        /// such as <c>Position.End</c>.
        /// </param>
        public Range(int start, Position position)
            : this(start, position, DEFAULT_STRIDE) {
        }

        /// <summary>
        /// Constructs a range.
        /// </summary>
        /// <param name="start">The element index of the starting point of the range.</param>
        /// <param name="position">The end point of the range, a special index
        /// such as <c>Position.End</c>.</param>
        /// <param name="stride">The distance between each pair of elements.
        /// </param>
        public Range(int start, Position position, int stride) {
            Set(start, position, stride);
        }

        /// <summary>
        /// Constructs a range.
        /// </summary>
        /// <param name="position1">A special index describing the starting point of the
        /// range e.g. <c>Position.End</c>.</param>
        /// <param name="position2">A special index describing the end point of the
        /// range e.g. <c>Position.MidPoint</c>.
        /// </param>
        /// <remarks>
        /// <para>The stride defaults to 1 when start and end are in "appropriate order" 
        /// for an increment stride, and -1 whenever start and end are in "appropriate order"
        /// for a decrement stride.  For example the stride for a Range constructed
        /// with (Position.End, Position.MidPoint) will be -1 and the stride for 
        /// range constructed with (Position.Start, Position.End) will be 1.</para>
        /// </remarks>
        public Range(Position position1, Position position2) {
            // The stride defaults to -1 only for the three orderings that run toward lower
            // indices. All others use DEFAULT_STRIDE.
            var stride = DEFAULT_STRIDE;
            if ((position1 == Position.MidPoint && position2 == Position.Start) ||
                 (position1 == Position.End && position2 == Position.MidPoint)  ||
                 (position1 == Position.End && position2 == Position.Start) ) {
                stride = -1;
             }

            Set(position1, position2, stride);
        }

        /// <summary>
        /// Constructs a range.
        /// </summary>
        /// <param name="position1">A special index describing the starting point of the
        /// range e.g. <c>Position.End</c>.</param>
        /// <param name="position2">A special index describing the end point of the
        /// range, i.e. <c>Position.MidPoint</c>.</param>
        /// <param name="stride">The distance between each pair of elements.
        /// </param>
        public Range(Position position1, Position position2, int stride) {
            Set(position1, position2, stride);
        }

        #region ISerializable

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="si">serialization information</param>
        /// <param name="ctx">streaming context</param>
        public Range(SerializationInfo si, StreamingContext ctx)
            : base(si, ctx) {
        }
        #endregion // ISerializable

        /// <summary>
        /// The range that corresponds to all elements.
        /// </summary>
        /// <remarks>
        /// <para>Use this static property to select all elements.</para>
        /// </remarks>
        public static Range All {
            // A new instance is returned per call, resolving to indices 0 through len - 1 with
            // stride 1.
            get { return new Range(0, Position.End); }
        }
        #region Methods

        /// <summary>
        /// Set method.
        /// </summary>
        ///<param name="start">Beginning element index.</param>
        ///<param name="end">Ending index position, i.e. 0 or 3.</param>
        ///<param name="stride">The step size.</param>
        public override void Set(int start, int end, int stride)
        {
            if (start < 0)
                throw new InvalidArgumentException("Start value of " + start +
                                                   " is invalid.  It must be a non-negative integer");

            if (stride == 0)
                throw new InvalidArgumentException("Stride cannot be zero.");

            if (end < 0)
                throw new InvalidArgumentException("End value of " + end +
                                                   " is invalid.  It must be a non-negative value integer");

            // The stride must point from start toward end. When start == end, any non-zero stride
            // is allowed and gives one element.
            if ((start < end && stride < 0) || (start > end && stride > 0)) {
                throw new InvalidArgumentException("Start is " + start + " and end is "
                                                   + end + ".  This is not valid for a stride of " + stride + ".");
            }

            start_ = start;
            end_ = end;
            stride_ = stride;
            // Integer division drops a partial final step. Example: start 0, end 9, stride 2 gives
            // 9 / 2 + 1 = 5 elements: 0, 2, 4, 6 and 8. The element at end itself is not included.
            numElements_ = (end_ - start_) / stride_ + 1;
        }

        /// <summary>
        /// Provides a virtual copy constructor.
        /// </summary>
        public new object Clone() {
            // The new modifier hides Slice.Clone. A Range held as a Slice is cloned through
            // Slice.Clone, which returns a plain Slice.
            var other = new Range {
                start_ = start_, 
                end_ = end_, 
                numElements_ = numElements_, 
                stride_ = stride_
            };
            return other;
        }
        #endregion // Methods

    } //Range class
}
