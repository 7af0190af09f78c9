/*
 * Stores bytes in a fixed array used as a ring: logical index i lives at physical position
 * (startIndex + i) % capacity, and numElements bytes from startIndex are valid. Adding past
 * capacity overwrites the oldest bytes and moves startIndex forward. Get, Set, ReadFully and
 * WriteTo split each transfer into at most two contiguous copies at the wrap point. Set does not
 * change the count, so callers such as AddAll adjust numElements afterwards.
 */
using System;
using System.IO;

namespace ValvoZa.Mind {
	public class RingByteBuffer {
		private readonly byte[] array;
		private int numElements;
		private int startIndex;

		public RingByteBuffer(byte[] array) {
			// The given array is used directly, not copied, and counts as full.
			this.array = array;
			this.numElements = this.array.Length;
		}

		public RingByteBuffer(int size) {
			this.array = new byte[size];
		}

		public void Add(byte e) {
			int wrIndex = (this.startIndex + this.numElements) % this.array.Length;
			this.array[wrIndex] = e;
			// Example: capacity 3 holding 1,2,3 from position 0; Add(4) writes position 0 and
			// moves startIndex to 1, leaving 2,3,4.
			if (this.numElements < this.array.Length)
				this.numElements++;
			else
					this.startIndex = (this.startIndex + 1) % this.array.Length;
		}

		public void AddAll(byte[] a) {
			this.Set(this.numElements, a);
			this.numElements += a.Length;
			// As with Add, the oldest bytes that were overwritten are dropped.
			if (this.numElements > this.array.Length) {
				// Example: capacity 4 holding 3 bytes from position 0; adding 2 writes positions 3
				// and 0, the count reaches 5, so startIndex becomes 1 and the count 4.
				this.startIndex = (this.startIndex + this.numElements - this.array.Length) % this.array.Length;
				this.numElements = this.array.Length;
			}
		}

		public int Available() {
			return this.array.Length - this.numElements;
		}

		public int Capacity() {
			return this.array.Length;
		}

		public void Clear() {
			this.numElements = 0;
			this.startIndex = 0;
		}

		public void CopyFrom(RingByteBuffer b) {
			// Only the oldest bytes of b that fit are taken; they land at logical index 0 of this
			// buffer, and wrapped contents of b are copied in two parts.
			int count = b.numElements;
			if (count > this.array.Length)
				count = this.array.Length;

			if (b.startIndex + count < b.array.Length)
				this.Set(0, b.array, b.startIndex, count);
			else {
				int n1 = b.array.Length - b.startIndex;
				this.Set(0, b.array, b.startIndex, n1);

				int n2 = count - n1;
				if (n2 > 0)
					this.Set(n1, b.array, 0, n2);
			}

			this.numElements = count;
		}

		public byte Get(int index) {
			return this.array[(this.startIndex + index) % this.array.Length];
		}

		public int Get(int index, byte[] buffer) {
			return this.Get(index, buffer, 0, buffer.Length);
		}

		public int Get(int index, byte[] buffer, int off, int len) {
			// Example: capacity 8, startIndex 6, reading 4 bytes from index 0 copies positions 6
			// and 7, then 0 and 1, and returns 4.
			int rdIndex = (this.startIndex + index) % this.array.Length;
			int n1 = rdIndex + len;

			int n2;
			if (n1 < this.array.Length) {
				n2 = n1 - rdIndex;
				Array.Copy(this.array, rdIndex, buffer, off, n2);
				return n2;
			}

			n1 = n1 % this.array.Length;
			n2 = this.array.Length - rdIndex;
			Array.Copy(this.array, rdIndex, buffer, off, n2);
			if (n1 > 0)
				Array.Copy(this.array, 0, buffer, off + n2, n1);

			return n2 + n1;
		}

		public void Normalize() {
			if (this.startIndex > 0) {
				// A wrapped range has its head part at the array's start saved first, because
				// moving the tail to the front overwrites it. Example: capacity 6, startIndex 4, 4
				// bytes: positions 0,1 are saved, 4,5 move to 0,1, and the saved bytes go to 2,3.
				int endIndex = this.startIndex + this.numElements;
				if (endIndex < this.array.Length)
					Array.Copy(this.array, this.startIndex, this.array, 0, this.numElements);
				else {
					endIndex %= this.array.Length;
					int n1 = this.array.Length - this.startIndex;

					byte[] temp = null;
					if (endIndex > 0) {
						temp = new byte[endIndex];
						Array.Copy(this.array, 0, temp, 0, temp.Length);
					}

					Array.Copy(this.array, this.startIndex, this.array, 0, n1);
					if (temp != null)
						Array.Copy(temp, 0, this.array, n1, temp.Length);
				}

				this.startIndex = 0;
			}
		}

		public int ReadFully(Stream input, int numBytesToRead) {
			if (numBytesToRead > this.array.Length)
				throw new ArgumentOutOfRangeException("numBytesToRead", "numBytesToRead should be smaller or equal than the size of this buffer");

			// The oldest bytes are dropped so the requested count fits in the free space; for
			// example, capacity 10 holding 8 and reading 5 drops 3. Dropped bytes stay dropped
			// even when fewer bytes arrive.
			int numBytesToRemove = numBytesToRead - (this.array.Length - this.numElements);
			if (numBytesToRemove > 0)
				this.RemoveFirst(numBytesToRemove);

			int writeIndex = (this.startIndex + this.numElements) % this.array.Length;
			int endIndex = writeIndex + numBytesToRead;
			int numBytes;
			if (endIndex < this.array.Length)
				numBytes = Functions.ReadFully(input, this.array, writeIndex, numBytesToRead);
			else {
				endIndex = endIndex % this.array.Length;
				numBytesToRead = this.array.Length - writeIndex;
				numBytes = Functions.ReadFully(input, this.array, writeIndex, numBytesToRead);
				if (endIndex > 0)
					numBytes += Functions.ReadFully(input, this.array, 0, endIndex);
			}

			this.numElements += numBytes;
			return numBytes;
		}

		public void RemoveFirst(int count) {
			if (count > this.numElements)
				count = this.numElements;

			this.startIndex = (this.startIndex + count) % this.array.Length;
			this.numElements -= count;
		}

		public void RemoveLast(int count) {
			if (count > this.numElements)
				count = this.numElements;

			this.numElements -= count;
		}

		public void Set(int index, byte b) {
			this.array[(this.startIndex + index) % this.array.Length] = b;
		}

		public void Set(int index, byte[] buffer) {
			this.Set(index, buffer, 0, buffer.Length);
		}

		public void Set(int index, byte[] buffer, int off, int len) {
			int wrIndex = (this.startIndex + index) % this.array.Length;

			int n1 = wrIndex + len;
			int n2;
			if (n1 < this.array.Length) {
				n2 = n1 - wrIndex;
				Array.Copy(buffer, off, this.array, wrIndex, n2);
			}
			else {
				n1 = n1 % this.array.Length;
				n2 = this.array.Length - wrIndex;
				Array.Copy(buffer, off, this.array, wrIndex, n2);
				if (n1 > 0)
					Array.Copy(buffer, off + n2, this.array, 0, n1);
			}
		}

		public int Size() {
			return this.numElements;
		}

		public byte[] ToArray() {
			byte[] a = new byte[this.numElements];
			this.Get(0, a, 0, a.Length);
			return a;
		}

		public void WriteTo(Stream output) {
			if (this.startIndex + this.numElements < this.array.Length)
				output.Write(this.array, this.startIndex, this.numElements);
			else {
				int end = this.array.Length - this.startIndex;
				output.Write(this.array, this.startIndex, end);

				int remain = this.numElements - end;
				if (remain > 0)
					output.Write(this.array, 0, remain);
			}
		}
	}
}
