/*
 * Builds an import-account token for a user id: a millisecond timestamp one hour past now, counted
 * from the Unix epoch, and the base64 SHA-512 hash of that timestamp and the id joined by a colon.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public static class SecurityToken
{
    static DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public class ImportAccountToken
    {
		public long timestamp;
        public string userId;
		public string token;

        public ImportAccountToken(string userId)
        {   
            var timeSpan = DateTime.UtcNow.Subtract(Epoch);

			// The value is a TimeSpan since the epoch; adding one hour gives the number that is
			// both hashed and stored.
			var millisecondsValidToken = timeSpan.Add(TimeSpan.FromHours(1.0));
            var milliseconds = (long)millisecondsValidToken.TotalMilliseconds;

            string stringToHash = milliseconds + ":" + userId;

            var textBytes = Encoding.UTF8.GetBytes(stringToHash);
			var hashAlgorithm = new SHA512Managed();

			var hashedBytes = hashAlgorithm.ComputeHash(textBytes);

			var base64 = System.Convert.ToBase64String(hashedBytes);

            this.timestamp = milliseconds;
            this.userId = userId;
            this.token = base64;
        }
    }
}
