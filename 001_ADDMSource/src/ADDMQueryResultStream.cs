using System;
using System.Diagnostics;
using System.IO;

namespace ADDMSource
{
    /// <summary>
    /// Stream to log basic stats about the stream then replicate the stream to the reader.
    /// </summary>
    public class ADDMQueryResultStream : MemoryStream
    {
        /// <summary>
        /// The _stream field initializer runs before this body, so CopyTo always has a target. The
        /// whole source is copied here, so the caller can dispose the HTTP response right after
        /// construction, and the stopwatch starts only after that copy.
        /// </summary>
        public ADDMQueryResultStream(Stream stream)
        {
            stream.CopyTo(_stream);
            _stream.Position = 0;
            _firstRead = true;
            _bytesRead = 0;
            _stopwatch = Stopwatch.StartNew();
        }

        #region Write

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }

        #endregion Write

        #region Read

        public override int Read(byte[] buffer, int offset, int count)
        {
            int amt = _stream.Read(buffer, offset, count);
            
            // Only the first read with a non-zero count is examined. A status digit in the first
            // byte means the server reported a failed query instead of sending XML; an empty body
            // skips the check.
            if (_firstRead && count > 0)
            {
                // Stop the timer
                _stopwatch.Stop();

                //time taken to initialize connection and receive first byte from the data stream
                Logger.LogMessage(MessageType.Informational, Properties.Resources.LogADDMConnectionTime, _stopwatch.ElapsedMilliseconds / 1000.0);

                if (amt > 0)
                {
                    switch ((char)buffer[0])
                    {
                        case '1': throw new ADDMDataException(Properties.Resources.ADDMDataExceptionEmptyQuery);
                        case '2': throw new ADDMDataException(Properties.Resources.ADDMDataExceptionMissingFormatter);
                        case '3': throw new ADDMDataException(Properties.Resources.ADDMDataExceptionBadQuery);
                        default: break;
                    }
                }

                _firstRead = false;
            }

            _bytesRead += amt;
            return amt;
        }

        #endregion Read

        #region Properties

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return _stream.CanSeek; }
        }

        public override long Length
        {
            get { return _stream.Length; }
        }

        #endregion Properties

        #region Ignored

        public override void Flush()
        {
            _stream.Flush();
        }

        public override long Position
        {
            get
            {
                // The running count of bytes returned by Read, e.g. after reads of 4096 and 100
                // bytes it is 4196.
                return _bytesRead; // this is a read-only stream
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }

        public override void Close()
        {
            _stream.Close();
        }

        #endregion Ignored

        #region Support

        /// <summary>
        /// Detects "query failed" replies from ADDM
        /// </summary>
        bool _firstRead;

        /// <summary>
        /// This counter is used to provide the read-only Position.
        /// </summary>
        long _bytesRead;

        // To record the time taken to initialize connection and receive first byte from the data stream
        Stopwatch _stopwatch;

        /// <summary>
        /// The data stream used as a MemoryStream
        /// </summary>
        Stream _stream = new MemoryStream();

        #endregion
    }
}
