// Stand-in for Vector's model data server, which can't be had here: the base interfaces that ModelAbstraction calls.
using System;
using GenTool_CsDataServerBase.Events;
using GenTool_CsDataServerBase.Impl;

namespace GenTool_CsDataServerBase
{
  /// <summary>
  /// Manages one kind of domain.
  /// </summary>
  public interface IDomainManager
  {
    /// <summary>
    /// Creates a creator for a new domain of this manager's kind.
    /// </summary>
    IDomainCreator CreateDomainCreator();
  }

  /// <summary>
  /// Collects what a new domain needs, then creates it.
  /// </summary>
  public interface IDomainCreator
  {
    /// <summary>
    /// The project that the new domain belongs to.
    /// </summary>
    IProject Parent { get; set; }

    /// <summary>
    /// Creates the domain.
    /// </summary>
    object Create();
  }

  /// <summary>
  /// The data of a project to be created.
  /// </summary>
  public interface IProjectData
  {
    /// <summary>
    /// The project's file.
    /// </summary>
    string FilePath { get; set; }
  }

  /// <summary>
  /// A project: the domain that holds the others and reports their messages.
  /// </summary>
  public interface IProject
  {
    /// <summary>
    /// The data server that the project lives in.
    /// </summary>
    DataServerManager Manager { get; }

    /// <summary>
    /// Raised for each message of the project's domains.
    /// </summary>
    event MessageReceiver MessageEvent;
  }

  /// <summary>
  /// Thrown when the data server cannot do what it was asked.
  /// </summary>
  public class DataServerException : Exception
  {
    /// <summary>
    /// Creates the exception with its message.
    /// </summary>
    public DataServerException(string message) : base(message)
    {
    }
  }
}
