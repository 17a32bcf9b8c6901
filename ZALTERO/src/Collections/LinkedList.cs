namespace ZALTERO.Collections
{
	using System;
	using System.Collections;

	/// <summary>
	/// A general link list. 
	/// </summary>
	public class LinkedList
	{
		/// <summary>
		/// The head is a sentinel holding no key; real nodes start at head.Next, and the enumerator
		/// starts from it.
		/// </summary>
		private Node head;
		/// <summary>
		/// Null exactly when the list is empty; Add, AddFront and RemoveFront use this as the
		/// emptiness test.
		/// </summary>
		private Node last;
		private int count;

		/// <summary>
		/// Initializes a new instance of the LinkedList class.
		/// </summary>
		public LinkedList()
		{
			head = new Node(null, null);
			last = null;
		}

		/// <summary>
		/// Gets the header (head) node.
		/// </summary>
		public Node Header
		{
			get
			{
				return head;
			}
		}

		/// <summary>
		/// Gets the last node.
		/// </summary>
		public Node Last
		{
			get
			{
				return last;
			}
		}

		/// <summary>
		/// Adds a new node at the end of the list.
		/// </summary>
		/// <param name="obj">The content of the node.</param>
		public void Add(object obj)
		{
			Node node = new Node(obj, null);

			// On an empty list the new node hangs directly off the sentinel.
			if (last == null) head.Next = node;
			else last.Next = node;
			last = node;
			count ++;
		}

		/// <summary>
		/// Adds a new node at the beginning of the list.
		/// </summary>
		/// <param name="obj">The content of the node.</param>
		public void AddFront(object obj)
		{
			Node node = new Node(obj, head.Next);
			
			head.Next = node;
			// The first node pushed onto an empty list is also the last one.
			if (last == null) last = node;
			count ++;
		}

		/// <summary>
		/// Adds series of new nodes at the end (or beginning) of the list.
		/// </summary>
		/// <param name="direction">The direction of the list at which the nodes will be added.</param>
		/// <param name="c">series of nodes.</param>
		public virtual void AddRange(DirectionType direction, ICollection c)
		{
			// Front adds each element before the previous one, so the collection ends up reversed.
			IEnumerator e = c.GetEnumerator( );

			switch(direction)
			{
				case DirectionType.Back:
					while ( e.MoveNext( ) ) Add(e.Current );
					break;
				case DirectionType.Front:
					while ( e.MoveNext( ) ) AddFront(e.Current);
					break;
			}
		}

		/// <summary>
		/// Removes a node from the front of the list.
		/// </summary>
		/// <returns>the removed node.</returns>
		public object RemoveFront()
		{
			// Empty list returns null; this cannot be told apart from a node whose key is null
			// only by the result.
			if (last == null) return null;

			Node node = head.Next;

			head.Next = node.Next;
			// Removing the only node must reset last, or Add would link onto a detached node.
			if (head.Next == null) last = null;
			count --;
			
			// Returns the Node itself, not its Key.
			return node;
		}

		/// <summary>
		/// Gets the number of nodes in the list.
		/// </summary>
		public int Count
		{
			get
			{
				return count;
			}
		}

		/// <summary>
		/// Clears the list except the head node.
		/// </summary>
		public void Clear()
		{
			head.Next = null;
			last = null;
			count = 0;
		}

		/// <summary>
		/// Returns the enumerator object for the list.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// Enumeration begins at the sentinel, so the first MoveNext lands on the first real
			// node.
			return new Enum(head);
		}

		/// <summary>
		/// Returns a reversed Link List.
		/// </summary>
		public static LinkedList Reverse(ICollection c)
		{
			LinkedList list = new LinkedList();
			
			// Front insertion reverses order: {1,2,3} gives 3,2,1.
			list.AddRange(DirectionType.Front, c);

			return list;
		}

		/// <summary>
		/// Node class of the link list.
		/// </summary>
		public class Node
		{
			/// <summary>
			/// The content of the node.
			/// </summary>
			public object Key;
			/// <summary>
			/// The next node of in the list.
			/// </summary>
			public Node Next;

			/// <summary>
			/// Initializes a new instance of the Node class.
			/// </summary>
			/// <param name="key">The content of the node.</param>
			/// <param name="next">The next node.</param>
			public Node(object key, Node next)
			{
				Key = key;
				Next = next;
			}

			/// <summary>
			/// Inserts another node after this node.
			/// </summary>
			/// <param name="node">The node to insert.</param>
			public void Insert(Node node)
			{
				// Insert and RemoveNext change links only; they update neither the owning list's
				// count nor its last node.
				Node next = Next;

				Next = node;
				node.Next = next;;
			}

			/// <summary>
			/// Removes the node after this node.
			/// </summary>
			public Node RemoveNext()
			{
				if (Next == null) return null;

				Node node = Next;

				Next = node.Next;

				return node;
			}
		}

		private class Enum : IEnumerator
		{
			private Node head;
			private Node current;

			public Enum(Node head)
			{
				this.head = head;
				current = head;
			}

			public void Reset()
			{
				current = head;
			}

			public bool MoveNext()
			{
				// Stays on the final node once the end is reached, so repeated MoveNext calls keep
				// returning false.
				if (current.Next == null) return false;

				current = current.Next;
                
				return true;
			}

			public object Current
			{
				get
				{
					return current.Key;
				}
			}
		}
	}
}
