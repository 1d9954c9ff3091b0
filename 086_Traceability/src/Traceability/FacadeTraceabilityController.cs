/*
 * Provides two traceability back ends. NullTraceabilityController answers each
 * ITraceabilityController call at once with a successful event and keeps no state.
 * FacadeTraceabilityController drives a TraceabilityFacade: StartProgramming stores the session
 * parameters in fields and starts a session, the session-started handler optionally chains a
 * verification with those same stored values, and each stage detaches its own handler before
 * reporting through ProgrammerBase. FormData turns the facade's raw records into form records, so
 * it can only be read after StartProgramming or ReadTraceabilityLog has created the facade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using NetworkLayout;
using Traceability;
using Utility;

namespace Traceability
{
    #region NullTraceabilityController class

    /// <summary>
    /// Raises its events synchronously inside the calling method, so subscribers must be attached
    /// before StartSession or ReadTraceabilityLog is called.
    /// </summary>
    public class NullTraceabilityController : ITraceabilityController
    {
        #region Events

        public event EventHandler<TraceabilitySessionEventArgs> SessionStarted;
        public event EventHandler<TraceabilityEventArgs> LogRead;

        #endregion
        
        #region Properties

        public TraceabilityFormData TraceabilityData
        {
            // A new, empty instance is built on every read, so changes made to the returned object
            // are not kept.
            get { return new TraceabilityFormData(); }
        }

        #endregion
        
        #region ITraceabilityController Methods

        /// <summary>
        /// The device and programmerType are ignored; only verifySessionData affects the result,
        /// choosing between the VerifySessionData and StartSession modes.
        /// </summary>
        public void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool verifySessionData)
        {
            OnSessionStarted(verifySessionData);
        }

        public void ReadTraceabilityLog(DeviceLayerInterface.IDevice device)
        {
            OnLogRead(new TraceabilityEventArgs(true));
        }

        #endregion

        #region Event Handlers

        private void OnSessionStarted(bool verifySessionData)
        {
            EventHandler<TraceabilitySessionEventArgs> handler = SessionStarted;
            // With no subscriber nothing is raised and the session mode is not computed.
            if (handler != null)
            {
                TraceabilitySessionMode sessionMode = verifySessionData
                    ? TraceabilitySessionMode.VerifySessionData
                    : TraceabilitySessionMode.StartSession;
                handler(this, new TraceabilitySessionEventArgs(sessionMode, true));
            }
        }

        private void OnLogRead(TraceabilityEventArgs traceabilityEventArgs)
        {
            EventHandler<TraceabilityEventArgs> handler = LogRead;
            if (handler == null)
                return;

            handler(this, traceabilityEventArgs);
        }

        #endregion
    }

    #endregion
}

#region FacadeTraceabilityController class

internal class FacadeTraceabilityController : ProgrammerBase
{
    #region Constants

    /// <summary>
    /// The unambiguous alphabetic prefix identifier for the Expert Ordering Software programmer
    /// </summary>
    private const string EXPERT_PREFIX = "e";

    #endregion

    #region Fields

    private TraceabilityFacade _facade;
    private long _userId;
    /// <summary>
    /// Held as the enum's int value, the form passed to the facade's StartSession and
    /// VerifySession.
    /// </summary>
    private int _programmerType;
    private int _interfaceType;
    private SimpleVersion _programmerVersion;
    /// <summary>
    /// Captured once per session so the verification call sends the same minute-based timestamp as
    /// the start call; the codec's result is cast to int.
    /// </summary>
    private int _timeStamp;
    private NetworkNode _node;
    /// <summary>
    /// Set from IsReversedSearch and used only by VerifySession.
    /// </summary>
    private bool _reversedSearch;
    private bool _verifySessionData;

    #endregion
    
    #region Properties
    
    internal override TraceabilityFormData FormData
    {
        // _facade is assigned only in StartProgramming and ReadTraceabilityLog, so one of them
        // must run before this is read.
        get { return ConvertToFormData(_facade.TraceabilityData); }
    }
    
    #endregion
    
    #region ProgrammerBase methods

    internal override void StartProgramming(ICommunicationManager commManager, NetworkNode node,
                                            TraceabilityProgrammerType programmerType,
                                            TraceabilityInterfaceType interfaceType, SimpleVersion programmerVersion,
                                            string orderString, bool verifySessionData)
    {
        _verifySessionData = verifySessionData;
        _programmerType = (int)programmerType;
        _interfaceType = (int)interfaceType;
        _programmerVersion = programmerVersion;
        // The order string becomes a numeric user id here; ConvertOrderString handles both the
        // prefixed and the plain form.
        _userId = ConvertOrderString(orderString);
        _timeStamp = (int)OrderIdCodec.ToTimestampMinutes(DateTime.Now);
        _node = node;
        _reversedSearch = IsReversedSearch(programmerType);
        // A fresh facade per call; the handler is attached before StartSession so a result raised
        // during that call is not missed.
        _facade = new TraceabilityFacade(commManager);
        _facade.SessionStarted += FeaturesHandlerOnSessionStarted;
        _facade.StartSession(_programmerType, _interfaceType, _userId, _programmerVersion, _timeStamp, _node);
    }

    internal override void ReadTraceabilityLog(ICommunicationManager commManager, NetworkNode node)
    {
        _facade = new TraceabilityFacade(commManager);
        _facade.TraceabilityLogRead += FeaturesHandlerOnLogRead;
        _facade.ReadTraceabilityLog(node);
    }

    #endregion

    #region Event Handlers
    
    private void FeaturesHandlerOnSessionStarted(object sender, TraceabilityEventArgs traceabilityEventArgs)
    {
        // Detached first so this handler runs once per session even if the facade raises
        // SessionStarted again.
        _facade.SessionStarted -= FeaturesHandlerOnSessionStarted;

        // Without verification the start result is reported directly; otherwise the report waits
        // for VerifySession, and its success value replaces the start result.
        if (!_verifySessionData)
        {
            OnSessionStarted(TraceabilitySessionMode.StartSession, traceabilityEventArgs.Success);
            return;
        }

        _facade.SessionDataVerified += FeaturesHandlerOnSessionDataVerified;
        // Reuses the stored fields, including the same timestamp, so verification is asked about
        // exactly the values sent to StartSession.
        _facade.VerifySession(_programmerType, _interfaceType, _userId, _programmerVersion, _timeStamp, _node,
                              _reversedSearch);
    }

    private void FeaturesHandlerOnSessionDataVerified(object sender, TraceabilityEventArgs traceabilityEventArgs)
    {
        _facade.SessionDataVerified -= FeaturesHandlerOnSessionDataVerified;
        // Reports the verification result under VerifySessionData mode, whatever the start result
        // was.
        OnSessionStarted(TraceabilitySessionMode.VerifySessionData, traceabilityEventArgs.Success);
    }

    private void FeaturesHandlerOnLogRead(object sender, TraceabilityEventArgs traceabilityEventArgs)
    {
        // Also one-shot: detached before the log result is passed on unchanged.
        _facade.TraceabilityLogRead -= FeaturesHandlerOnLogRead;
        OnTraceabilityLogRead(traceabilityEventArgs);
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Convert from TraceabilityData to TraceabilityForm data
    /// </summary>
    private TraceabilityFormData ConvertToFormData(TraceabilityData data)
    {
        var output = new TraceabilityFormData
        {
            SessionCount = data.SessionCount,
            LastUnknownConfigurationTimeStamp = data.InternalTimeCode
        };
        // Records split three ways: a zero session timestamp gives an empty record, a timestamp
        // with ProgrammerId 0 gives an unknown record keeping the raw timestamp, and anything else
        // gives a known record with order data, converted timestamp and version.
        foreach (TraceabilityRecord record in data.TraceabilityRecords)
        {
            TraceabilityFormRecord formRecord;
            if (record.SessionTimeStamp == 0)
            {
                // No session timestamp, just blank
                formRecord = new TraceabilityEmptyRecord();
            }
            else
            {
                if (record.ProgrammerId == 0)
                {
                    // If the record is invalid just store the timestamp
                    var unknownRecord = new TraceabilityUnknownRecord
                    {
                        ProgrammerType = ConvertProgrammerIdToType(record.ProgrammerId),
                        InterfaceType = ConvertInterfaceIdToType(record.InterfaceId),
                        UnknownConfigurationTimeStamp = record.SessionTimeStamp
                    };
                    formRecord = unknownRecord;
                }
                else
                {
                    var knownRecord = new TraceabilityKnownRecord
                    {
                        ProgrammerType = ConvertProgrammerIdToType(record.ProgrammerId),
                        InterfaceType = ConvertInterfaceIdToType(record.InterfaceId)
                    };
                    // Alphabetic user ids hold a letter prefix plus a number; all others split
                    // into order id, sub-order id and a validity flag.
                    if (OrderIdCodec.IsAlphabeticUserId(record.UserId))
                    {
                        long orderId = OrderIdCodec.ExtractUserIdPrefix(record.UserId, out string prefix);
                        knownRecord.OrderInformation = ConvertToOrderInformation(orderId, prefix);
                    }
                    else
                    {
                        OrderIdCodec.SplitUserId(record.UserId, out long orderId, out int subOrderId,
                                                 out bool validOrderIds);
                        knownRecord.OrderInformation = new RegularOrderInformation(orderId, subOrderId, validOrderIds);
                    }

                    // Unlike unknown records, which keep the raw value, known records carry the
                    // timestamp converted by OrderIdCodec.FromTimestamp.
                    knownRecord.SessionTimeStamp = OrderIdCodec.FromTimestamp(record.SessionTimeStamp);
                    knownRecord.ProgrammerVersionNumber = new SimpleVersion(record.ProgrammerVersionMajor,
                                                                            record.ProgrammerVersionMinor,
                                                                            record.ProgrammerVersionMicro,
                                                                            record.ProgrammerVersionUpdate);
                    formRecord = knownRecord;
                }
            }
            output.TraceabilityRecords.Add(formRecord);
        }
        // Only one trailing empty record is dropped: records [known, empty, empty] end as [known,
        // empty]. Any() guards Last(), which would throw on an empty list.
        if (output.TraceabilityRecords.Any() &&
            output.TraceabilityRecords.Last() is TraceabilityEmptyRecord)
        {
            output.TraceabilityRecords.Remove(output.TraceabilityRecords.Last());
        }
        return output;
    }

    private  AlphabeticOrderInformation ConvertToOrderInformation(long orderId, string alphabeticPrefix)
    {
        // Exact, case-sensitive string comparison: only the prefix "e" yields
        // ExpertOrderInformation; any other prefix, including "E", gives the base
        // AlphabeticOrderInformation.
        if (alphabeticPrefix == EXPERT_PREFIX)
        {
            return new ExpertOrderInformation(orderId, alphabeticPrefix);
        }
        else
        {
            return new AlphabeticOrderInformation(orderId, alphabeticPrefix);
        }
    }

    private TraceabilityProgrammerType ConvertProgrammerIdToType(int programmerId)
    {
        // Ids from the Unknown value through the Dynamic6Programmer value are cast directly;
        // anything outside that range becomes Unknown.
        return programmerId is >= (int)TraceabilityProgrammerType.Unknown and <=
            (int)TraceabilityProgrammerType.Dynamic6Programmer
                   ? (TraceabilityProgrammerType)programmerId
                   : TraceabilityProgrammerType.Unknown;
    }

    private TraceabilityInterfaceType ConvertInterfaceIdToType(int interfaceId)
    {
        // Same range rule for interface ids, bounded by Unknown and Other.
        return interfaceId is >= (int)TraceabilityInterfaceType.Unknown and <=
            (int)TraceabilityInterfaceType.Other
                   ? (TraceabilityInterfaceType)interfaceId
                   : TraceabilityInterfaceType.Unknown;
    }

    /// <summary>
    /// Converts the order string to a user id, with or without an alphabetic prefix
    /// </summary>
    private long ConvertOrderString(string orderString)
    {
        // Prefixed order strings combine the prefix with their numeric part; all others are parsed
        // into an order id and sub-order id and packed by ComposeUserId.
        if (OrderIdCodec.TryGetPrefix(orderString, out string prefix))
        {
            long numericPart = OrderIdCodec.ParseNumericPart(orderString);
            return OrderIdCodec.ComposeUserIdFromPrefix(numericPart, prefix);
        }

        OrderIdCodec.ParseOrderId(orderString, out long orderId, out int subOrderId);
        return OrderIdCodec.ComposeUserId(orderId, subOrderId);
    }

    private bool IsReversedSearch(TraceabilityProgrammerType programmerType)
    {
        // Every programmer type except ExpertOrderingSoftware asks VerifySession for a reversed
        // search.
        return programmerType != TraceabilityProgrammerType.ExpertOrderingSoftware;
    }

    #endregion
}

#endregion
