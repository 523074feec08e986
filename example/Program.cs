/*
 * Passes args to SendRequest, second defaulting empty, and prints flag and reply.
 */
using System;
using BelteNia;

bool success = HttpUtils.SendRequest(args[0], args.Length > 1 ? args[1] : "", out string reply);
Console.WriteLine(success);
Console.WriteLine(reply);
