/*
 * Sends one text command over UDP to a device named by IP address and port on the command line,
 * then waits for one reply and prints it. Main checks the address with checkIP, binds a local
 * socket to the same port number, sends the third argument with a trailing zero byte and blocks in
 * Receive. A two-second timer started before that receive ends the process if nothing arrives.
 * Exceptions, such as a non-numeric port, are printed by the catch.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Net.NetworkInformation;
using System.Timers;

namespace ConsoleApplication1
{ 
    class Program
    {
        public delegate void AddTolstDiscoveredDevices(object o);
        public delegate void AsyncCallback(IAsyncResult ar);

        /// <summary>
        /// Keeps the remote endpoint with the client. EP is passed by ref to Receive, which
        /// replaces it with the endpoint of the sender of the reply.
        /// </summary>
        private struct UdpState
        {
            public IPEndPoint EP;
            public UdpClient UDPClient;
        }
     
        //************************************
        // Methode: checkIP
        // Verwendung: Prüfung ob die IP Adresse korrekt ist
        // Rückgabe: Ergebnis
        //************************************
        static private bool checkIP(string ip)
        {
           
            byte[] b;
            int dots = 0;
            int i;

            if (!(ip.Length < 16))
            {
                return false;
            }
            b = Encoding.ASCII.GetBytes(ip);
            for (i = 0; i < ip.Length; i++)
            {
                if ((b[i] < 48 || b[i] > 57))
                {
                    if (b[i] != 46)
                    {
                        return false;
                    }
                    dots++;
                    if (i == 0)
                    {
                        return false;
                    }
                    if (i == ip.Length - 1)
                    {
                        return false;
                    }
                    if (b[i - 1] == 46)
                    {
                        return false;
                    }
                }
            } //for
            if (dots != 3)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts exactly eight characters, all digits except that a colon may sit only at index 2
        /// or 5, as in "01:30:00". Colons are allowed but not required, so "01300000" also passes.
        /// </summary>
        static private bool checkImpulszeit(string imp)
        {

            byte[] b;
            int i;

            if (!(imp.Length ==8))
            {
                return false;
            }
            b = Encoding.ASCII.GetBytes(imp);
            for (i = 0; i < imp.Length; i++)
            {
                if ((b[i] < 48 || b[i] > 57))
                {
                    if (b[i] != 58)
                    {
                        return false;
                    }
                    if ((i!=2) && (i != 5))
                    {
                        return false;
                    }
                }
            } //for
            
            return true;
        }
        static void Main(string[] args)
        {
            try
            {
                System.Console.Write("Parameter[0] =");    
                Console.WriteLine(args[0]);
                if(args[0].IndexOf('?')>=0 || args[0] == null)
                {
                    Console.WriteLine("Bitte übergeben Sie die IP Adresse die Portnummer");
                    Console.WriteLine("und den Schaltbefehl an. Bsp.:"); 
                    Console.WriteLine("TCIPx.exe 192.168.0.2 30303 OUT1 1");
                    Console.WriteLine("\r\nDer TC IP hat die Adresse 192.168.0.2.");
                    Console.WriteLine("und die Portnummer lautet 30303");
                    Console.WriteLine("Der Ausgang 1 wird eingeschaltet");
                     Console.WriteLine("Zum Ausschalten des Ausgangs 1 endet der Aufruf mit einer 0");
                    return;
                }
                System.Console.Write("Parameter[1] =");
                Console.WriteLine(args[1]);
                System.Console.Write("Parameter[2] =");
                Console.WriteLine(args[2]);
                // Apart from '?', answered above, fewer than three arguments throw at args[1] or
                // args[2] and end in the catch, which prints the error.
				if(checkIP(args[0]))
				{
					UdpState udpState = new UdpState();

					udpState.UDPClient = new UdpClient();

					// Both endpoints use the port from args[1], so the reply is expected on the
					// same local port number the command is sent to.
					udpState.EP = new IPEndPoint(IPAddress.Parse(args[0]), int.Parse(args[1]));
					IPEndPoint localEP = new IPEndPoint(IPAddress.Any,int.Parse(args[1]));
					// Binden des Clients (IPAdress des PCs) 
					udpState.UDPClient.Client.Bind(localEP);
					
					udpState.UDPClient.EnableBroadcast = true;
					udpState.UDPClient.MulticastLoopback = false;

					String sendMessage =args[2];

					// The appended zero byte ends the command, so "OUT1" goes out as five bytes.
					Byte[] sd = Encoding.ASCII.GetBytes(sendMessage + "\0");
					udpState.UDPClient.Send(sd, sd.Length,new IPEndPoint(IPAddress.Parse(args[0]), int.Parse(args[1])));

					// The timer fires on another thread while Receive blocks. If two seconds pass
					// without a datagram, Timer_Abgelaufen ends the process.
					System.Timers.Timer _timer = new System.Timers.Timer(2000);
					_timer.Elapsed += new ElapsedEventHandler(Timer_Abgelaufen);
					_timer.Interval=2000;
					_timer.Enabled=true;
					Byte[] rd = udpState.UDPClient.Receive(ref udpState.EP);
					String receiveMessage = Encoding.ASCII.GetString(rd);
				
                    System.Console.WriteLine("Empfangene Daten =" + receiveMessage);
                    
				}
				else
				{
					Console.WriteLine("Die IP Adresse ist ungültig");
				}
			}
            catch (Exception ex)
        {
            Console.WriteLine("Fehler: " + ex.Message);
        }
        }
        /// <summary>
        /// Environment.Exit ends the whole process, including the Receive still blocked in Main,
        /// and returns exit code 0 although no reply came.
        /// </summary>
        static void Timer_Abgelaufen(object source,
                                           ElapsedEventArgs e)
        {
            System.Console.WriteLine("Empfangene Daten = Nicht gültig");
            System.Environment.Exit(0);
        } 
    }
}
